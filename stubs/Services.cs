// Stand-in for the content platform's Elvavex.Services: runs the schema scripts that assemblies embed.
using System.Reflection;
using Dapper;
using Elvavex.Contents;
using Microsoft.Extensions.Options;

namespace Elvavex.Services;

public class SchemaResourceOptions
{
  public List<(Assembly Assembly, string Prefix)> Resources { get; } = [];

  public void Add(Assembly assembly, string prefix) => Resources.Add((assembly, prefix));
}

public interface ISchemaConfigureService
{
  void Configure(string repositoryName);
}

public class SchemaConfigureService(IServiceProvider provider, Action<SchemaConfigureService, string> configure) : ISchemaConfigureService
{
  public static SchemaConfigureService Create(IServiceProvider provider, Action<SchemaConfigureService, string> configure) => new(provider, configure);

  public void Configure(string repositoryName) => configure(this, repositoryName);

  public void CheckSchema<T>(string repositoryName) where T : ContentBase, new()
  {
    foreach (var (assembly, prefix) in provider.GetRequiredService<IOptions<SchemaResourceOptions>>().Value.Resources)
    {
      using var stream = assembly.GetManifestResourceStream(prefix + new T().ContentType + ".sql");
      if (stream == null)
        continue;
      using var ctx = RepositoryDbContext.Create(repositoryName);
      ctx.Connection.Execute(new StreamReader(stream).ReadToEnd());
    }
  }
}
