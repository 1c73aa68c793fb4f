// Stands in for the SmartFox 2X C# client: a user known to the client (its own or one met in a room).
namespace Sfs2X.Entities
{
    public class User
    {
        public int Id { get; }
        public string Name { get; }

        public User(int id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
