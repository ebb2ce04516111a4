/*
 * Entity Framework Core context over a local SQLite database with tables for app properties, chips
 * and sellers.
 */
using App_Movil.Setting;
using App_Movil.SQLite.Model;
using Microsoft.EntityFrameworkCore;

namespace App_Movil.SQLite
{
    public class AppDbContext : DbContext
    {
        public AppDbContext()
        {

        }
        public AppDbContext(DbContextOptions<AppDbContext> contextOptions) : base(contextOptions)
        {

        }
        public DbSet<AppPropiedad> AppPropiedad { get; set; }
        public DbSet<Chip> Chip { get; set; }
        public DbSet<Vendedor> Vendedor { get; set; }
        /// <summary>
        /// EF Core calls this while configuring each context instance, and it reads the database
        /// file path from a fresh ConfigApp.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            ConfigApp CFG = new ConfigApp();
            optionsBuilder.UseSqlite($"Filename={CFG.DatabasePath}");
        }
    }
}
