namespace Sylevik
{
    /// <summary>
    /// A typed key into a VariantDictionary; T is the type of the value kept under id.
    /// </summary>
    public class Identifier<T> : IdentifierBase
    {
        public Identifier(string id)
        {
            this.id = id;
        }
    }
}
