/*
 * Runs the data initialisation behind a key check: Init returns an empty list unless the key
 * equals the configured JWT secret, and only then passes the database context and 0 to
 * DataInit.Insert and returns that list.
 */
using SELVOLIO_Backend_v2_DB.Models;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using PELVAVIOAuthService.Configurations;
using Microsoft.Extensions.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;

namespace CyvaVia.Services
{
    public class GISV2DataInit : IGISV2DataInit
    {
        private readonly AppSettings _appSettings;
        private readonly IGISV2ApplicationDbContext _db;
        public GISV2DataInit(IOptions<AppSettings> appSettings, IGISV2ApplicationDbContext db)
        {
            this._appSettings = appSettings.Value;
            this._db = db;
        }

        public List<string> Init(string key)
        {
            if (key == null) return new List<string>();
            // A missing settings or JWT section makes the secret null, so any non-null key fails
            // this comparison and gets an empty list.
            if (key != _appSettings?.JWT?.Secret) return new List<string>();
            return DataInit.Insert(_db, 0);
        }
    }
}
