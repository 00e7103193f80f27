/*
 * Reports whether the Layers table holds any rows, by counting all of them and comparing the count
 * with zero.
 */
using Microsoft.EntityFrameworkCore;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using CyvaVia.Interfaces.Repositories;

namespace CyvaVia.Repositories
{
    public class TestRepository : ITestRepository
    {
        private readonly IGISV2ApplicationDbContext _db;

        public TestRepository(IGISV2ApplicationDbContext db)
        {
            _db = db;
        }

        public async Task<bool> HasDataInLayersAsync()
        {
            return await _db.Layers.CountAsync() > 0;
        }
    }
}
