/*
 * Holds a string id and uses it as its text form.
 */
namespace Sylevik
{
    public class IdentifierBase
    {
        public string id;

        public override string ToString()
        {
            return id.ToString();
        }
    }
}
