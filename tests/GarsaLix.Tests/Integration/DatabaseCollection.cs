using Xunit;

namespace GarsaLix.Tests
{
    // Test classes that open the SQLite database run one at a time: Mono can fail to load the
    // SQLite native (DllNotFoundException e_sqlite3) when two threads open the first connections at once.
    [CollectionDefinition("Database")]
    public class DatabaseCollection { }
}
