namespace WPFApplication.Model
{
    /// <summary>
    /// The user and company a report is made for.
    /// </summary>
    public class CompanyInfo
    {
        public CompanyInfo(User user, Company company)
        {
            User = user;
            Company = company;
        }

        public User User { get; private set; }
        public Company Company { get; private set; }
    }
}
