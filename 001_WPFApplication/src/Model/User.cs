namespace WPFApplication.Model
{
    /// <summary>
    /// The user of the host program, shown as the report's operator.
    /// </summary>
    public class User
    {
        public string Name { get; set; }
    }
}
