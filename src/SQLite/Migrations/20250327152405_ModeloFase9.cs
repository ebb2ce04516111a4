/*
 * Records one schema change for the app's SQLite database through Entity Framework Core
 * migrations. Up adds a nullable integer column EstatusChip to the Chip table, and Down removes it
 * so the migration can be rolled back. BuildTargetModel describes the whole model as it stands
 * after this step. EF Core tooling compares that model with the current entity classes when the
 * next migration is created.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace App_Movil.SQLite.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(AppDbContext))]
    [Migration("20250327152405_ModeloFase9")]
    public class ModeloFase9 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable means existing Chip rows simply get NULL here, so no default value or data
            // backfill is needed.
            migrationBuilder.AddColumn<int>(
                name: "EstatusChip",
                table: "Chip",
                type: "INTEGER",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverses Up exactly; any values stored in EstatusChip are lost on rollback.
            migrationBuilder.DropColumn(
                name: "EstatusChip",
                table: "Chip");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Entities below are referenced by type-name strings, so this snapshot stays valid
            // even if the model classes change later.
            modelBuilder
                .HasAnnotation("ProductVersion", "9.0.2");

            modelBuilder.Entity("App_Movil.SQLite.Model.AppPropiedad", b =>
                {
                    // An INTEGER key with ValueGeneratedOnAdd lets SQLite assign the value on
                    // insert, so new rows leave Id unset.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Propiedad")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<string>("Valor")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    // A null schema is passed because SQLite has no schemas.
                    b.ToTable("AppPropiedad", (string)null);
                });

            modelBuilder.Entity("App_Movil.SQLite.Model.Chip", b =>
                {
                    // Identificador is the generated primary key, while Id below is an ordinary
                    // column stored exactly as given.
                    b.Property<long>("Identificador")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int?>("Aceptado")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Estatus")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // Must match the column added in Up, otherwise the next generated migration
                    // would try to add it again.
                    b.Property<int?>("EstatusChip")
                        .HasColumnType("INTEGER");

                    b.Property<long>("Id")
                        .HasColumnType("INTEGER");

                    b.Property<int>("IdUsuario")
                        .HasColumnType("INTEGER");

                    // SQLite has no boolean type, so this flag is stored as INTEGER 0 or 1.
                    b.Property<bool>("MarcarAsignar")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Msisdn")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int?>("Respuesta")
                        .HasColumnType("INTEGER");

                    b.Property<string>("SerieSIM")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("Tipo")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("UsuarioAsignado")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("Identificador");

                    b.ToTable("Chip", (string)null);
                });

            modelBuilder.Entity("App_Movil.SQLite.Model.Vendedor", b =>
                {
                    // Vendedor uses the same pattern as Chip: a generated Identificador key plus a
                    // separate non-generated Id.
                    b.Property<long>("Identificador")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("Id")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Nombre")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("Identificador");

                    b.ToTable("Vendedor", (string)null);
                });
#pragma warning restore 612, 618
        }
    }
}
