/*
 * Entity Framework Core context that stores Board entities in a SQLite file whose path is supplied
 * by a platform-specific IDatabasePath service.
 */
using System.IO;
using DorraNor.DAL.Entities;
using DorraNor.Services;
using Microsoft.EntityFrameworkCore;
using Xamarin.Forms;

namespace DorraNor.DAL
{
    public class Bid72Context : DbContext
    {
        public DbSet<Board> Boards { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Board>().HasKey(x => x.Id);
            modelBuilder.Entity<Board>().ToTable("BoardTable");
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Looked up each time a context is configured, so an IDatabasePath implementation must
            // be registered with DependencyService before any context is used.
            var rootpath = DependencyService.Get<IDatabasePath>().Path;

            optionsBuilder.UseSqlite($"Filename={rootpath}");
        }
    }
}
