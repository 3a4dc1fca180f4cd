/*
 * Pairs a text name with an integer ID in one object.
 */
namespace SaiChe
{
    public class ComboBoxDropDown
    {
        public string Name { get; set; }
        public int ID { get; set; }
    }
}
