/*
 * Attributes carrying options for an array field. SimpleArrayAttribute holds whether a size is
 * shown. SimpleObjectArrayAttribute adds the name of the element property holding the object,
 * "obj" by default.
 */
using UnityEngine;

namespace Sylevik.Core {
public class SimpleArrayAttribute : ArrayPropertyAttribute {
    public bool showSize = true;
    public SimpleArrayAttribute () {
    }
    public SimpleArrayAttribute (bool showSize) {
        this.showSize = showSize;
    }
}

public class SimpleObjectArrayAttribute : SimpleArrayAttribute {
    public string objectProp = "obj";
    public SimpleObjectArrayAttribute () {
    }
    public SimpleObjectArrayAttribute (string objectProp) {
        this.objectProp = objectProp;
    }
    /// <summary>
    /// Passes showSize up to the base constructor.
    /// </summary>
    public SimpleObjectArrayAttribute (string objectProp, bool showSize) : base(showSize) {
        this.objectProp = objectProp;
    }
}

}
