using System.Runtime.Serialization;
using System.Windows.Media;
using NetUtility.Windows;

namespace WPFApplication.Template
{
    /// <summary>
    /// Font of a text item; the family is stored by name so it serializes.
    /// </summary>
    [DataContract(Name = "TextBlockProperty", Namespace = App.GalbeNorNameSpace)]
    public class TextBlockProperty
    {
        [DataMember]
        private double fontSize = 11;
        [DataMember]
        private string fontFamily = "Arial";

        public double FontSize { get { return fontSize; } set { fontSize = value; } }

        public FontFamily FontFamily
        {
            get { return TypeConverter.ToFontFamily(fontFamily); }
            set { fontFamily = TypeConverter.ToString(value); }
        }
    }
}
