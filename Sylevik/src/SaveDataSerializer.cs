/*
 * Converts hide-and-seek statistics, quaternions, 2D and 3D vectors and string-to-int pairs to
 * protocol-buffer binary and back without reflection. Each type's index in knownTypes is its key.
 * GetKeyImpl maps a type to that index, and Serialize and Deserialize switch on it to reach a
 * typed Write or Read overload. Write emits numbered fields and skips zero numbers. It nests each
 * dictionary entry as a length-prefixed sub-message, which the KeyValuePair overloads handle. Read
 * loops over field headers until the message ends, creates the target object lazily and skips
 * unknown fields.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
using ProtoBuf;
using ProtoBuf.Meta;

public sealed class SaveDataSerializer : ProtoBuf.Meta.TypeModel
{
    /// <summary>
    /// The order here fixes each type's key. GetKeyImpl returns the array index, and Serialize and
    /// Deserialize switch on the same numbers 0 to 4, so reordering or inserting entries means
    /// changing both switches to match.
    /// </summary>
    private static readonly global::System.Type[] knownTypes = new global::System.Type[] {
            typeof(global::HideSeekStats),
            typeof(global::Sylevik.SaveData.Quaternion),
            typeof(global::Sylevik.SaveData.Vector2),
            typeof(global::Sylevik.SaveData.Vector3),
            typeof(global::System.Collections.Generic.KeyValuePair<string, int>),
            };

    /// <summary>
    /// Writes HideSeekStats as fields 1 to 5. Each dictionary becomes a repeated field, 4 or 5,
    /// with one nested entry per pair, which is the usual protobuf encoding of a map.
    /// </summary>
    private static void Write(global::HideSeekStats obj, ProtoWriter dest)
    {
        // Only the exact type is accepted and a derived instance throws, since only these five
        // fields would be written for it.
        if (obj.GetType() != typeof(global::HideSeekStats)) TypeModel.ThrowUnexpectedSubtype(typeof(global::HideSeekStats), obj.GetType());
        // Zero is not written, so a reader that finds no field 1 leaves the count as it was. When
        // present, the header byte is (1 << 3) | 0 = 0x08, followed by the varint value.
        if (obj.totalGamesCompleted != 0)
        {
            ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
            ProtoWriter.WriteInt32(obj.totalGamesCompleted, dest);
        }
        // Floats use wire type Fixed32: header (2 << 3) | 5 = 0x15 plus four little-endian bytes.
        // The != test also treats -0.0f as zero, so negative zero is not written and reads back as
        // 0.
        if (obj.totalSearchTime != 0)
        {
            ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Fixed32, dest);
            ProtoWriter.WriteSingle(obj.totalSearchTime, dest);
        }
        if (obj.fastestSearchTime != 0)
        {
            ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Fixed32, dest);
            ProtoWriter.WriteSingle(obj.fastestSearchTime, dest);
        }
        global::System.Collections.Generic.IDictionary<string, int> chosenOneCounts = obj.chosenOneCounts;
        // A null dictionary and an empty one both write nothing, so they produce identical output.
        if (chosenOneCounts != null) foreach (var item in chosenOneCounts)
        {
            ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, dest);
            // StartSubItem reserves a length prefix for the nested pair and returns a token that
            // EndSubItem needs to fill it in. The entry header before it is (4 << 3) | 2 = 0x22,
            // or 0x2A for field 5.
            var token = ProtoWriter.StartSubItem(null, dest);
            Write(item, dest);
            ProtoWriter.EndSubItem(token, dest);
        }
        global::System.Collections.Generic.IDictionary<string, int> collectibleCounts = obj.collectibleCounts;
        if (collectibleCounts != null) foreach (var item in collectibleCounts)
        {
            ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, dest);
            var token = ProtoWriter.StartSubItem(null, dest);
            Write(item, dest);
            ProtoWriter.EndSubItem(token, dest);
        }
    }
    /// <summary>
    /// Fills obj when one is passed, otherwise creates one on the first field seen. Either way the
    /// result is never null, and fields absent from the data keep their current values.
    /// </summary>
    private static global::HideSeekStats Read(global::HideSeekStats obj, ProtoReader source)
    {
        // A supplied instance gets ClearDicts before any field is applied, and every instance
        // created below gets the same call, so all paths start alike.
        obj?.ClearDicts();
        int fieldNumber;
        // ReadFieldHeader returns zero at the end of the message or sub-message, which ends the
        // loop.
        while ((fieldNumber = source.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 1:
                    if (obj is null)
                    {
                        // NoteObject registers the new instance with the reader as soon as it
                        // exists, before any of its fields are read.
                        ProtoReader.NoteObject(obj = new global::HideSeekStats(), source);
                        obj.ClearDicts();
                    }
                    obj.totalGamesCompleted = source.ReadInt32();
                    continue;
                case 2:
                    if (obj is null)
                    {
                        ProtoReader.NoteObject(obj = new global::HideSeekStats(), source);
                        obj.ClearDicts();
                    }
                    obj.totalSearchTime = source.ReadSingle();
                    continue;
                case 3:
                    if (obj is null)
                    {
                        ProtoReader.NoteObject(obj = new global::HideSeekStats(), source);
                        obj.ClearDicts();
                    }
                    obj.fastestSearchTime = source.ReadSingle();
                    continue;
                case 4:
                    if (obj is null)
                    {
                        ProtoReader.NoteObject(obj = new global::HideSeekStats(), source);
                        obj.ClearDicts();
                    }
                    var chosenOneCounts = obj.chosenOneCounts;
                    var originalChosenOneCounts = chosenOneCounts;
                    // A new dictionary is made only when the object has none.
                    // originalChosenOneCounts keeps the starting reference so that the property is
                    // assigned only in that case.
                    if (chosenOneCounts is null) chosenOneCounts = new global::System.Collections.Generic.Dictionary<string, int>();
                    // Consumes a run of consecutive field-4 entries in one pass, because
                    // TryReadFieldHeader advances only when the next header is also field 4. If
                    // more entries come later after other fields, this case runs again and keeps
                    // adding to the same dictionary.
                    do
                    {
                        var entry = default(global::System.Collections.Generic.KeyValuePair<string, int>);
                        var token = ProtoReader.StartSubItem(source);
                        entry = Read(entry, source);
                        ProtoReader.EndSubItem(token, source);
                        // Dictionary.Add throws ArgumentException for a key already present,
                        // whether repeated in the data or already held in the dictionary. It
                        // throws ArgumentNullException when an entry carried no key field.
                        chosenOneCounts.Add(entry.Key, entry.Value);
                    }
                    while (source.TryReadFieldHeader(fieldNumber));
                    if (!ReferenceEquals(originalChosenOneCounts, chosenOneCounts)) obj.chosenOneCounts = chosenOneCounts;
                    continue;
                case 5:
                    if (obj is null)
                    {
                        ProtoReader.NoteObject(obj = new global::HideSeekStats(), source);
                        obj.ClearDicts();
                    }
                    var collectibleCounts = obj.collectibleCounts;
                    var originalCollectibleCounts = collectibleCounts;
                    if (collectibleCounts is null) collectibleCounts = new global::System.Collections.Generic.Dictionary<string, int>();
                    do
                    {
                        var entry = default(global::System.Collections.Generic.KeyValuePair<string, int>);
                        var token = ProtoReader.StartSubItem(source);
                        entry = Read(entry, source);
                        ProtoReader.EndSubItem(token, source);
                        collectibleCounts.Add(entry.Key, entry.Value);
                    }
                    while (source.TryReadFieldHeader(fieldNumber));
                    // Same assign-only-if-new rule as for chosenOneCounts, applied to the field-5
                    // dictionary.
                    if (!ReferenceEquals(originalCollectibleCounts, collectibleCounts)) obj.collectibleCounts = collectibleCounts;
                    continue;
                default:
                    if (obj is null)
                    {
                        ProtoReader.NoteObject(obj = new global::HideSeekStats(), source);
                        obj.ClearDicts();
                    }
                    // Unknown field numbers are skipped according to their wire type, so data
                    // carrying extra fields still loads.
                    source.SkipField();
                    continue;
            }
        }
        // Empty input still yields a new object rather than null.
        if (obj is null)
        {
            ProtoReader.NoteObject(obj = new global::HideSeekStats(), source);
            obj.ClearDicts();
        }
        // CheckDict runs once, after every field has been applied, and also runs on empty input.
        obj.CheckDict();
        return obj;
    }
    /// <summary>
    /// Writes the four components as Fixed32 fields 1 to 4 and omits zeros. The identity (0, 0, 0,
    /// 1) costs only field 4: one header byte 0x25 and four bytes.
    /// </summary>
    private static void Write(global::Sylevik.SaveData.Quaternion obj, ProtoWriter dest)
    {
        if (obj.GetType() != typeof(global::Sylevik.SaveData.Quaternion)) TypeModel.ThrowUnexpectedSubtype(typeof(global::Sylevik.SaveData.Quaternion), obj.GetType());
        if (obj.x != 0)
        {
            ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Fixed32, dest);
            ProtoWriter.WriteSingle(obj.x, dest);
        }
        if (obj.y != 0)
        {
            ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Fixed32, dest);
            ProtoWriter.WriteSingle(obj.y, dest);
        }
        if (obj.z != 0)
        {
            ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Fixed32, dest);
            ProtoWriter.WriteSingle(obj.z, dest);
        }
        if (obj.w != 0)
        {
            ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Fixed32, dest);
            ProtoWriter.WriteSingle(obj.w, dest);
        }
    }
    /// <summary>
    /// Uses the same lazy-creation loop as the HideSeekStats reader but has no dictionaries. A
    /// component missing from the data keeps the passed object's value, or zero for a new object.
    /// </summary>
    private static global::Sylevik.SaveData.Quaternion Read(global::Sylevik.SaveData.Quaternion obj, ProtoReader source)
    {
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 1:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Sylevik.SaveData.Quaternion(), source);
                    obj.x = source.ReadSingle();
                    continue;
                case 2:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Sylevik.SaveData.Quaternion(), source);
                    obj.y = source.ReadSingle();
                    continue;
                case 3:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Sylevik.SaveData.Quaternion(), source);
                    obj.z = source.ReadSingle();
                    continue;
                case 4:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Sylevik.SaveData.Quaternion(), source);
                    obj.w = source.ReadSingle();
                    continue;
                default:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Sylevik.SaveData.Quaternion(), source);
                    source.SkipField();
                    continue;
            }
        }
        if (obj is null) ProtoReader.NoteObject(obj = new global::Sylevik.SaveData.Quaternion(), source);
        return obj;
    }
    /// <summary>
    /// Example: (1.5, 0) writes only field 1, header 0x0D and four bytes, five bytes in all, while
    /// (0, 0) writes nothing.
    /// </summary>
    private static void Write(global::Sylevik.SaveData.Vector2 obj, ProtoWriter dest)
    {
        if (obj.GetType() != typeof(global::Sylevik.SaveData.Vector2)) TypeModel.ThrowUnexpectedSubtype(typeof(global::Sylevik.SaveData.Vector2), obj.GetType());
        if (obj.x != 0)
        {
            ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Fixed32, dest);
            ProtoWriter.WriteSingle(obj.x, dest);
        }
        if (obj.y != 0)
        {
            ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Fixed32, dest);
            ProtoWriter.WriteSingle(obj.y, dest);
        }
    }
    /// <summary>
    /// An empty message still returns an object: a new zero vector created after the loop.
    /// </summary>
    private static global::Sylevik.SaveData.Vector2 Read(global::Sylevik.SaveData.Vector2 obj, ProtoReader source)
    {
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 1:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Sylevik.SaveData.Vector2(), source);
                    obj.x = source.ReadSingle();
                    continue;
                case 2:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Sylevik.SaveData.Vector2(), source);
                    obj.y = source.ReadSingle();
                    continue;
                default:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Sylevik.SaveData.Vector2(), source);
                    source.SkipField();
                    continue;
            }
        }
        if (obj is null) ProtoReader.NoteObject(obj = new global::Sylevik.SaveData.Vector2(), source);
        return obj;
    }
    /// <summary>
    /// Example: (1.5, 0, 2) writes fields 1 and 3 with headers 0x0D and 0x1D, each followed by four
    /// bytes, ten bytes in total.
    /// </summary>
    private static void Write(global::Sylevik.SaveData.Vector3 obj, ProtoWriter dest)
    {
        if (obj.GetType() != typeof(global::Sylevik.SaveData.Vector3)) TypeModel.ThrowUnexpectedSubtype(typeof(global::Sylevik.SaveData.Vector3), obj.GetType());
        if (obj.x != 0)
        {
            ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Fixed32, dest);
            ProtoWriter.WriteSingle(obj.x, dest);
        }
        if (obj.y != 0)
        {
            ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Fixed32, dest);
            ProtoWriter.WriteSingle(obj.y, dest);
        }
        if (obj.z != 0)
        {
            ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Fixed32, dest);
            ProtoWriter.WriteSingle(obj.z, dest);
        }
    }
    private static global::Sylevik.SaveData.Vector3 Read(global::Sylevik.SaveData.Vector3 obj, ProtoReader source)
    {
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 1:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Sylevik.SaveData.Vector3(), source);
                    obj.x = source.ReadSingle();
                    continue;
                case 2:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Sylevik.SaveData.Vector3(), source);
                    obj.y = source.ReadSingle();
                    continue;
                case 3:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Sylevik.SaveData.Vector3(), source);
                    obj.z = source.ReadSingle();
                    continue;
                default:
                    if (obj is null) ProtoReader.NoteObject(obj = new global::Sylevik.SaveData.Vector3(), source);
                    source.SkipField();
                    continue;
            }
        }
        if (obj is null) ProtoReader.NoteObject(obj = new global::Sylevik.SaveData.Vector3(), source);
        return obj;
    }
    /// <summary>
    /// Writes one dictionary entry with the key as field 1 and the value as field 2, the layout
    /// protobuf uses for map entries.
    /// </summary>
    private static void Write(global::System.Collections.Generic.KeyValuePair<string, int> obj, ProtoWriter dest)
    {
        var key = obj.Key;
        // A null key is left out, so the entry reads back with a null Key.
        if (key != null)
        {
            ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            ProtoWriter.WriteString(key, dest);
        }
        // Unlike the other numbers in this class, the value is written even when zero, so a
        // count of 0 is stored explicitly. A negative value takes ten varint bytes because
        // int32 varints are sign-extended.
        ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
        ProtoWriter.WriteInt32(obj.Value, dest);
    }
    /// <summary>
    /// KeyValuePair is immutable, so the fields are collected into locals seeded from obj and a new
    /// pair is built at the end. A field missing from the data keeps the seed's key or value.
    /// </summary>
    private static global::System.Collections.Generic.KeyValuePair<string, int> Read(global::System.Collections.Generic.KeyValuePair<string, int> obj, ProtoReader source)
    {
        var key = obj.Key;
        var value = obj.Value;
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 1:
                    var readKey = source.ReadString();
                    // A null read leaves the seeded key in place.
                    if (readKey != null) key = readKey;
                    continue;
                case 2:
                    value = source.ReadInt32();
                    continue;
                default:
                    source.SkipField();
                    continue;
            }
        }
        return new global::System.Collections.Generic.KeyValuePair<string, int>(key, value);
    }

    /// <summary>
    /// Returns -1 for any type not listed in knownTypes.
    /// </summary>
    protected override int GetKeyImpl(global::System.Type type) => global::System.Array.IndexOf(knownTypes, type);

    /// <summary>
    /// Casts value to the type at index key and forwards it to that type's Write overload. A key
    /// outside 0 to 4 writes nothing.
    /// </summary>
    protected override void Serialize(int key, object value, ProtoWriter dest)
    {
        switch (key)
        {
            case 0:
                Write((global::HideSeekStats)value, dest);
                return;
            case 1:
                Write((global::Sylevik.SaveData.Quaternion)value, dest);
                return;
            case 2:
                Write((global::Sylevik.SaveData.Vector2)value, dest);
                return;
            case 3:
                Write((global::Sylevik.SaveData.Vector3)value, dest);
                return;
            case 4:
                Write((global::System.Collections.Generic.KeyValuePair<string, int>)value, dest);
                return;
        }
    }
    /// <summary>
    /// Passes the existing instance, which may be null, to the matching Read so the data is merged
    /// into it. An unknown key returns null.
    /// </summary>
    protected override object Deserialize(int key, object value, ProtoReader source)
    {
        switch (key)
        {
            case 0:
                return Read((global::HideSeekStats)value, source);
            case 1:
                return Read((global::Sylevik.SaveData.Quaternion)value, source);
            case 2:
                return Read((global::Sylevik.SaveData.Vector2)value, source);
            case 3:
                return Read((global::Sylevik.SaveData.Vector3)value, source);
            case 4:
                // The pair is a struct, so a null value cannot be unboxed directly, and
                // ReadKeyValuePair substitutes default in that case.
                return ReadKeyValuePair(value, source);
        }
        return null;
    }

    /// <summary>
    /// Unboxes a supplied pair as the seed for Read, or starts from default, whose Key is null and
    /// Value is 0. The result comes back boxed.
    /// </summary>
    internal static object ReadKeyValuePair(object value, ProtoReader source)
    {
        if (value != null) return Read((global::System.Collections.Generic.KeyValuePair<string, int>)value, source);
        return Read(default(global::System.Collections.Generic.KeyValuePair<string, int>), source);
    }
}
#pragma warning restore CS1591, CS0612, CS3021, IDE1006
