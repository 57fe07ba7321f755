namespace Spruce.BusinessLayer.Model.Reports
{
    /// <summary>
    /// A report layout the web service offers: its display name and the id sent back for it.
    /// </summary>
    public class ReportTemplate
    {
        public ReportTemplate(string name, string id)
        {
            Name = name;
            Id = id;
        }

        public string Name { get; }

        public string Id { get; }
    }
}
