/*
 * Pairs two untyped objects; FieldSorter stores a group key as Name and that group's List of
 * entries as Value.
 */
namespace Obderex.Toolbox
{
    public class NameValuePair
    {
        public object Name { get; set; }
        public object Value { get; set; }

        public NameValuePair(object name, object value)
        {
            Name = name;
            Value = value;
        }

        public override string ToString()
		{
			return string.Format ("Name: {0}, Value: {1}", Name, Value);
		}

		public bool IsTheSameAs(NameValuePair other)
		{
			// Comparison is by ToString text, so 1 and "1" count as the same; a null Name or Value
			// on either pair throws.
			return Name.ToString () == other.Name.ToString () 
				&& Value.ToString () == other.Value.ToString ();
		}
    }
}
