/*
 * Creates the SQLite tables AppPropiedad, Chip and Vendedor with Up and removes them with Down; no
 * table references another. EF Core runs Up when the database is migrated forward past this
 * migration and Down when it is rolled back past it. The DbContext attribute ties the migration to
 * AppDbContext. The Migration attribute supplies the id that EF writes to its history table.
 * BuildTargetModel describes the entity model as it stands once Up has run, so its types,
 * nullability and keys match the columns Up creates.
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
    [Migration("20250310120000_ModeloInicial")]
    public class ModeloInicial : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // AppPropiedad holds pairs of text values with an integer key. The
            // Sqlite:Autoincrement annotation makes Id an INTEGER PRIMARY KEY AUTOINCREMENT, so
            // SQLite assigns rising values and never reuses the id of a deleted row.
            migrationBuilder.CreateTable(
                name: "AppPropiedad",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Propiedad = table.Column<string>(type: "TEXT", maxLength: 100, nullable: false),
                    Valor = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AppPropiedad", x => x.Id);
                });

            // Chip has two integer identifiers. Identificador is the autoincremented key. Id is an
            // ordinary required column with no unique constraint or index, so two rows may share
            // one Id. Aceptado and Respuesta are the only nullable columns; every TEXT column is
            // NOT NULL, so inserting a null string fails in SQLite.
            migrationBuilder.CreateTable(
                name: "Chip",
                columns: table => new
                {
                    Identificador = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Id = table.Column<long>(type: "INTEGER", nullable: false),
                    SerieSIM = table.Column<string>(type: "TEXT", nullable: false),
                    Tipo = table.Column<string>(type: "TEXT", nullable: false),
                    Estatus = table.Column<string>(type: "TEXT", nullable: false),
                    UsuarioAsignado = table.Column<string>(type: "TEXT", nullable: false),
                    Msisdn = table.Column<string>(type: "TEXT", nullable: false),
                    IdUsuario = table.Column<int>(type: "INTEGER", nullable: false),
                    Aceptado = table.Column<int>(type: "INTEGER", nullable: true),
                    Respuesta = table.Column<int>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Chip", x => x.Identificador);
                });

            // Vendedor follows the same pattern: the generated Identificador is the key, and Id
            // and Nombre are required plain columns. Here Id is a 32-bit int, while Chip's Id is
            // 64-bit; SQLite stores both as INTEGER.
            migrationBuilder.CreateTable(
                name: "Vendedor",
                columns: table => new
                {
                    Identificador = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Id = table.Column<int>(type: "INTEGER", nullable: false),
                    Nombre = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Vendedor", x => x.Identificador);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down undoes all of Up: dropping a table deletes its rows. Since no foreign keys link
            // the tables, the order of the drops does not matter.
            migrationBuilder.DropTable(
                name: "AppPropiedad");

            migrationBuilder.DropTable(
                name: "Chip");

            migrationBuilder.DropTable(
                name: "Vendedor");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Records the EF Core version as model metadata; it changes no column.
            modelBuilder
                .HasAnnotation("ProductVersion", "9.0.2");

            // Entities are named here by a string of the full type name, so the compiler does not
            // check this model against the classes.
            modelBuilder.Entity("App_Movil.SQLite.Model.AppPropiedad", b =>
                {
                    // ValueGeneratedOnAdd marks the key as filled in by the database on insert. A
                    // new AppPropiedad left with Id 0 therefore gets its value from SQLite.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    // Matches the MaxLength attribute on the class. SQLite enforces no length on
                    // TEXT, so a longer value is still stored.
                    b.Property<string>("Propiedad")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<string>("Valor")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    // The null second argument is the schema; SQLite has no schemas.
                    b.ToTable("AppPropiedad", (string)null);
                });

            modelBuilder.Entity("App_Movil.SQLite.Model.Chip", b =>
                {
                    b.Property<long>("Identificador")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    // After the key, properties are listed alphabetically, not in Up's column
                    // order. int? matches the nullable Aceptado column, and the other value-type
                    // properties are required.
                    b.Property<int?>("Aceptado")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Estatus")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<long>("Id")
                        .HasColumnType("INTEGER");

                    b.Property<int>("IdUsuario")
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
