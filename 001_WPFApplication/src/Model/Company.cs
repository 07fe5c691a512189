namespace WPFApplication.Model
{
    /// <summary>
    /// The company shown in the report header and edited in the company configuration window.
    /// </summary>
    public class Company
    {
        public string Name { get; set; }
        public string Address { get; set; }
    }
}
