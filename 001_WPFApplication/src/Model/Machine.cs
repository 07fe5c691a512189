namespace WPFApplication.Model
{
    /// <summary>
    /// The measuring machine shown in the report header.
    /// </summary>
    public class Machine
    {
        public string Name { get; set; }
        public string SerialNumber { get; set; }
    }
}
