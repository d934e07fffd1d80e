namespace DRAMEVAN.Domain
{
    /// <summary>
    /// A first-class entity representing a backend sales channel (e.g. Amazon USA).
    /// </summary>
    public class Marketplace
    {
        public int Id { get; }
        public string Name { get; }

        public Marketplace(int id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
