/*
 * Maps the adapter's entity classes onto a SQLite database through Entity Framework Core, taking
 * the connection string from injected configuration when the context configures itself. The model
 * setup names explicit keys where the property names break EF conventions. It also wires
 * one-to-many relations: command responses to parameters, measurements to classification data,
 * data to samples, and classifications to parameters. All but the last load automatically with
 * their parent.
 */
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data
{
    /// <summary>
    /// The adapter's local SQLite database; the connection string is ConnectionStrings:Ntcip1209Adapter.
    /// </summary>
    public class Ntcip1209AdapterDbContext : DbContext
    {
        /// <summary>
        /// Kept so OnConfiguring can read the connection string, since no DbContextOptions are
        /// passed in through the constructor.
        /// </summary>
        private readonly IConfiguration configuration;

        public Ntcip1209AdapterDbContext(IConfiguration configuration)
        {
            this.configuration = configuration;
        }

        public DbSet<AlarmDb> Alarms { get; set; }
        public DbSet<AssetDb> Assets { get; set; }
        public DbSet<CommandResponseDb> CommandResponses { get; set; }
        public DbSet<CommandResponseParameterDb> CommandResponseParameters { get; set; }
        public DbSet<CurrentAlarmDb> CurrentAlarms { get; set; }
        public DbSet<DetectorDb> Detectors { get; set; }
        public DbSet<DiagnosticStatusDb> DiagnosticStatuses { get; set; }
        public DbSet<MeasurementDb> Measurements { get; set; }
        public DbSet<MeasurementClassificationDataDb> MeasurementClassificationsData { get; set; }
        public DbSet<MeasurementClassificationDb> MeasurementClassifications { get; set; }
        public DbSet<MeasurementClassificationParameterDb> MeasurementClassificationParameters { get; set; }
        public DbSet<SampleDb> Samples { get; set; }
        public DbSet<SensorStatus> SensorStatuses { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseSqlite(configuration.GetConnectionString("Ntcip1209Adapter"));
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Keys are declared explicitly because AssetKey and DetectorKey do not match EF Core's
            // Id or type-name-plus-Id convention.
            modelBuilder.Entity<AssetDb>().HasKey(a => a.AssetKey);
            modelBuilder.Entity<DetectorDb>().HasKey(d => d.DetectorKey);

            modelBuilder.Entity<CommandResponseDb>().HasKey(c => c.CommandResponseKey);
            modelBuilder.Entity<CommandResponseParameterDb>().HasKey(p => p.ParameterKey);
            // The foreign key is named CommandParameterForeignKey, which EF would not infer, so
            // the relation is spelled out here.
            modelBuilder.Entity<CommandResponseDb>()
                .HasMany(c => c.Parameters)
                .WithOne(p => p.CommandResponseDb)
                .HasForeignKey(p => p.CommandParameterForeignKey);
            // With AutoInclude, every query for command responses loads their parameters without
            // an explicit Include call.
            modelBuilder.Entity<CommandResponseDb>().Navigation(c => c.Parameters).AutoInclude();

            modelBuilder.Entity<MeasurementDb>()
                .HasMany(m => m.MeasurementClassificationsData)
                .WithOne(d => d.Measurement)
                .HasForeignKey(d => d.MeasurementFk);
            // Together with the Samples auto-include below, loading a measurement also loads its
            // classification data and each data row's samples, three levels in one query.
            modelBuilder.Entity<MeasurementDb>().Navigation(m => m.MeasurementClassificationsData).AutoInclude();

            modelBuilder.Entity<MeasurementClassificationDataDb>()
                .HasMany(d => d.Samples)
                .WithOne(s => s.MeasurementClassificationData)
                .HasForeignKey(s => s.MeasurementClassificationDataFk);
            modelBuilder.Entity<MeasurementClassificationDataDb>().Navigation(d => d.Samples).AutoInclude();

            // No AutoInclude is set for this relation, so classification parameters load only when
            // a query includes them.
            modelBuilder.Entity<MeasurementClassificationDb>()
                .HasMany(c => c.Parameters)
                .WithOne(p => p.MeasurementClassification)
                .HasForeignKey(p => p.MeasurementClassificationFk);
        }
    }
}
