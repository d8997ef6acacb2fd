namespace BPAClientServices.Model
{
    /// <summary>
    /// A Windows account as domain (or machine) and user name.
    /// </summary>
    public class WindowsUser
    {
        public WindowsUser(string domain, string name)
        {
            Domain = domain;
            Name = name;
        }

        public string Domain { get; }

        public string Name { get; }

        public override string ToString() => string.IsNullOrEmpty(Domain) ? Name : Domain + "\\" + Name;
    }
}
