/*
 * Holds one marketplace as a numeric id paired with its display name.
 */
namespace DRAMEVAN
{
    public class Marketplace
    {
            public int Id { get; set; }
            public string Name { get; set; }

            public Marketplace(int id, string name)
            {
                Id = id;
                Name = name;
            }

    }
}
