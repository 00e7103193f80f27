/*
 * Builds a dependency-injection container for tests around an in-memory SQLite database, so the
 * code under test resolves the service graph that the application's own registration produces. The
 * constructor opens the connection and registers configuration, the context and the SignIn and
 * Documents objects. It then calls AddDependency, builds the provider, creates the schema and
 * seeds only when seed is true. Every Get resolves from one scope, so scoped services such as the
 * context are shared for a whole test.
 */
using CyvaVia.Services;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using PELVAVIOAuthService;
using PELVAVIOAuthService.Configurations;
using PELVAVIOAuthService.Interfaces;
using PELVAVIOAuthService.Interfaces.User;
using PELVAVIODocumentManagementSystem_Backend;
using PELVAVIODocumentManagementSystem_Backend.Interfaces;
using PELVAVIODocumentManagementSystem_Backend.Interfaces.HierarchyTenant;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;

namespace CyvaVia.Tests
{
    /// <summary>
    /// Does the host's part for one test: a fresh SQLite database on a kept-open in-memory
    /// connection, the stand-ins, AddDependency, the schema. Services come from one scope.
    /// </summary>
    public sealed class TestHost : IDisposable
    {
        public const string Secret = "test-jwt-secret";
        public const string GisDataUser = "gis-test-user", GisDataPassword = "gis-test-password";

        /// <summary>
        /// An in-memory SQLite database exists only while its connection stays open, so closing
        /// this connection drops the schema and all data.
        /// </summary>
        private readonly SqliteConnection _connection = new SqliteConnection("Data Source=:memory:");
        private readonly ServiceProvider _provider;
        private readonly IServiceScope _scope;

        public SignInStandIn SignIn { get; } = new SignInStandIn();
        public DocumentStoreStandIn Documents { get; } = new DocumentStoreStandIn();

        public TestHost(bool seed = true)
        {
            // Opened before EF Core sees it, so the context keeps using this one open connection
            // instead of opening and closing it per operation.
            _connection.Open();
            IConfiguration configuration = new ConfigurationBuilder()
                .AddInMemoryCollection(new Dictionary<string, string> { ["AppSettings:JWT:Secret"] = Secret, ["GisDataApi:Username"] = GisDataUser, ["GisDataApi:Password"] = GisDataPassword })
                .Build();
            var services = new ServiceCollection();
            services.AddSingleton(configuration);
            services.AddDbContext<GISV2ApplicationDbContext>(o => o.UseSqlite(_connection));
            // The interface resolves to the same scoped context instance, so writes through either
            // one are seen by both.
            services.AddScoped<IGISV2ApplicationDbContext>(sp => sp.GetRequiredService<GISV2ApplicationDbContext>());
            services.Configure<AppSettings>(configuration.GetSection("AppSettings"));
            // One SignIn object serves all four interfaces, so a test can inspect it whichever
            // interface the code calls.
            services.AddSingleton<IUserService>(SignIn);
            services.AddSingleton<IPinService>(SignIn);
            services.AddSingleton<PELVAVIOAuthenticator.Interfaces.IUnitService>(SignIn);
            services.AddSingleton<IUnitConfigurationService>(SignIn);
            services.AddSingleton<IDocumentManagementServices>(Documents);
            services.AddSingleton<ICategoriesService>(Documents);
            // Runs after the host's registrations; in this container, a later registration of the
            // same interface is the one GetRequiredService returns.
            DIGISV2Service_Root.AddDependency(services, configuration);
            _provider = services.BuildServiceProvider();
            _scope = _provider.CreateScope();
            // Builds the schema straight from the model without migrations, and needs the provider
            // and scope to exist first.
            Db.Database.EnsureCreated();
            if (seed)
                Get<IGISV2DataInit>().Init(Secret);
        }

        public T Get<T>() => _scope.ServiceProvider.GetRequiredService<T>();

        public GISV2ApplicationDbContext Db => Get<GISV2ApplicationDbContext>();

        public void Dispose()
        {
            // Scope and provider are disposed before the connection, so services they dispose can
            // still reach the database while shutting down.
            _scope.Dispose();
            _provider.Dispose();
            _connection.Dispose();
        }
    }
}
