/*
 * Checks NewRowField.IsValid for the values a new size row can hold: required and optional text,
 * numbers parsed by column type, and booleans.
 */
using Xunit;

namespace ToolboxConfiguration.Tests
{
    // H3 add a size row: WindowNewDataRow.OnOK refuses the row while any field fails these checks.
    public class NewSizeRowTests
    {
        /// <summary>
        /// The same string serves as both names passed to NewRowField.
        /// </summary>
        private static bool Valid(string name, System.Type type, string value)
        {
            NewRowField field = new NewRowField(name, name, type);
            field.FieldValue = value;
            return field.IsValid();
        }

        [Fact]
        public void FieldValuesAreCheckedByColumnType()
        {
            // An empty SIZE fails while an empty Name To Match passes, so for text the outcome
            // depends on the column name, not only on the type.
            Assert.False(Valid("SIZE", typeof(string), ""));
            Assert.True(Valid("series", typeof(string), null));
            Assert.True(Valid("Name To Match", typeof(string), ""));
            Assert.True(Valid("SIZE", typeof(string), "M6"));
            Assert.False(Valid("cbore_dia", typeof(double), "abc"));
            Assert.True(Valid("cbore_dia", typeof(double), "11"));
            Assert.False(Valid("count", typeof(int), "1.5"));
            // A null key fails while a null enabled passes.
            Assert.False(Valid("key", typeof(long), null));
            Assert.True(Valid("enabled", typeof(bool), null));
        }
    }
}
