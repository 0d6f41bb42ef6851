// Stand-in for the content platform's Elvavex.Contents: contents kept in SQLite, one database file a repository.
using Dapper;
using Microsoft.Data.Sqlite;

namespace Elvavex.Contents;

public abstract class ContentBase(string contentType)
{
  public string ContentType => contentType;
  public string Repository { get; set; }
  public virtual int Priority => 0;
  public long Id { get; set; }

  public static T Create<T>() where T : ContentBase, new() => new();
}

public class RepositoryDbContext : IDisposable
{
  public static string Folder = ""; // of the database files: the working folder by default

  public SqliteConnection Connection { get; }

  RepositoryDbContext(string repositoryName)
  {
    Connection = new SqliteConnection($"Data Source={Path.Combine(Folder, repositoryName + ".db")}");
    Connection.Open();
  }

  public static RepositoryDbContext Create(string repositoryName) => new(repositoryName);

  public void Save(ContentBase content)
  {
    var columns = content.GetType().GetProperties().Where(p => p.CanWrite && p.DeclaringType != typeof(ContentBase)).Select(p => p.Name).ToList();
    content.Id = Connection.ExecuteScalar<long>($"INSERT INTO \"{content.ContentType}\" ({string.Join(", ", columns)}) VALUES ({string.Join(", ", columns.Select(c => "@" + c))}); SELECT last_insert_rowid();", content);
  }

  public List<T> Contents<T>() where T : ContentBase, new() => Connection.Query<T>($"SELECT * FROM \"{new T().ContentType}\"").ToList();

  public void Delete<T>(long id) where T : ContentBase, new() => Connection.Execute($"DELETE FROM \"{new T().ContentType}\" WHERE Id = @id", new { id });

  public void Dispose() => Connection.Dispose();
}
