/*
 * Wires the GIS module into the dependency-injection container by registering each service and
 * repository interface with its concrete class, all with scoped lifetime. AddDependency is the
 * entry point: it adds the data initializer, then calls the service and repository extension
 * methods in turn. Scoped objects are created once per scope (in ASP.NET Core, once per request),
 * so a service and the repository it is given share that scope's instances. Registration order
 * between the two lists does not matter, because the container builds constructors only when an
 * object is first requested, after all registrations are done.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;
using CyvaVia.Repositories;
using Microsoft.Extensions.Options;

namespace CyvaVia.Services
{
    /// <summary>
    /// The root module for DI services.
    /// </summary>
    public static class DIGISV2Service_Root
    {
        /// <summary>
        /// Adds dependencies
        /// </summary>
        /// <param name="services"></param>
        /// <param name="configuration"></param>
        public static void AddDependency(IServiceCollection services, IConfiguration configuration)
        {
              // Registered directly here rather than inside the extension methods below, so code
              // that calls only those methods does not get a data initializer.
              services.AddScoped<IGISV2DataInit, GISV2DataInit>();

            // Services
            services.SERVICE_DI_Configuration(configuration);

            // Repositries
            services.REPOSITORY_DI_Configuration(configuration);
            
        }

        /// <summary>
        /// Extension method on IServiceCollection, so startup code can also chain it on its own. It
        /// maps each service interface to its implementation. A second AddScoped for the same
        /// interface would make the later registration win when a single instance is resolved.
        /// </summary>
        public static void SERVICE_DI_Configuration(
        this IServiceCollection services,
        IConfiguration configuration)
        {
            services.AddScoped<IGeometryLayoutsService, GeometryLayoutsService>();
            services.AddScoped<IGeometryTypesService, GeometryTypesService>();
            services.AddScoped<ILayerCategoriesService, LayerCategoriesService>();
            services.AddScoped<ILayersService, LayersService>();
            services.AddScoped<ILayerTypesService, LayerTypesService>();
            services.AddScoped<IPlatformsService, PlatformsService>();
            services.AddScoped<IProjectionsService, ProjectionsService>();
            services.AddScoped<IProjectTypesService, ProjectTypesService>();
            services.AddScoped<IProjectsService, ProjectsService>();
            services.AddScoped<ITestService, TestService>();
            services.AddScoped<IExtraFieldTypesService, ExtraFieldTypesService>();
            services.AddScoped<IExtraFieldsService, ExtraFieldsService>();
            services.AddScoped<IGeometriesExtraFieldsValuesService, GeometriesExtraFieldsValuesService>();
            services.AddScoped<IGeometryReportService, GeometryReportService>();
            services.AddScoped<ILayerVectorFormatsService, LayerVectorFormatsService>();
            services.AddScoped<IEterraService, EterraService>();
            services.AddScoped<IUnitService, UnitService>();
            services.AddScoped<IFileManagerGISService, FileManagerGISService>();
        }

        /// <summary>
        /// Maps each repository interface to its implementation. Services such as EterraService and
        /// ExtraFieldsService take these through their constructors, so removing an entry here
        /// makes resolving the matching service fail at runtime.
        /// </summary>
        public static void REPOSITORY_DI_Configuration(
            this IServiceCollection services,
            IConfiguration configuration)
        {
            services.AddScoped<IGeometryLayoutsRepository, GeometryLayoutsRepository>();
            services.AddScoped<IGeometryTypesRepository, GeometryTypesRepository>();
            services.AddScoped<ILayerCategoriesRepository, LayerCategoriesRepository>();
            services.AddScoped<ILayersRepository, LayersRepository>();
            services.AddScoped<ILayerTypesRepository, LayerTypesRepository>();
            services.AddScoped<IPlatformsRepository, PlatformsRepository>();
            services.AddScoped<IProjectionsRepository, ProjectionsRepository>();
            services.AddScoped<IProjectTypesRepository, ProjectTypesRepository>();
            services.AddScoped<IProjectsRepository, ProjectsRepository>();
            services.AddScoped<ITestRepository, TestRepository>();
            services.AddScoped<IExtraFieldTypesRepository, ExtraFieldTypesRepository>();
            services.AddScoped<IExtraFieldsRepository, ExtraFieldsRepository>();
            services.AddScoped<IGeometriesExtraFieldsValuesRepository, GeometriesExtraFieldsValuesRepository>();
            services.AddScoped<ILayerVectorFormatsRepository, LayerVectorFormatsRepository>();
            services.AddScoped<IEterraRepository, EterraRepository>();
            services.AddScoped<IUnitRepository, UnitRepository>();
        }

    }
}
