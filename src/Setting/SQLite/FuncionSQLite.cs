/*
 * Stores app settings, chips and vendors in a local SQLite database through one Entity Framework
 * context held for the object's lifetime. Settings are name-value pairs that are upserted by name
 * and read back, with an empty string for a missing name. Chips and vendors are upserted by id
 * from API response lists. Chip lists are queried a page at a time, using filters built partly
 * from stored settings. Every method shares the same context, so entities loaded earlier stay
 * tracked and later saves write any changes made to them.
 */
using App_Movil.SQLite;
using App_Movil.SQLite.Model;
using Microsoft.EntityFrameworkCore;
using System.Data;
using LinqKit;
using App_Movil.Setting.ApiModel.Response;
using Microsoft.Maui.Controls.Xaml;

namespace App_Movil.Setting
{
    public class FuncionSQLite : ConfigApp
    {
        /// <summary>
        /// One context instance serves every method; it is created with this object and is not
        /// disposed here.
        /// </summary>
        private readonly AppDbContext Contexto = new AppDbContext();

        //Tabla Propiedades
        public void SetUpPropiedad(AppPropiedad Obj)
        {
            // Matches on the property name. An existing row gets only its value replaced and the
            // passed object is not attached, so each name keeps a single row when written through
            // this method.
            var BuscarUno = Contexto.AppPropiedad.FirstOrDefault(prop => prop.Propiedad == Obj.Propiedad);
            if (BuscarUno != null)
            {
                BuscarUno.Valor = Obj.Valor;
            }
            else
            {
                Contexto.AppPropiedad.Add(Obj);
            }
            Contexto.SaveChanges();
        }

        public string GetPropiedad(string Nombre)
        {
            var BuscarUno = Contexto.AppPropiedad.FirstOrDefault(prop => prop.Propiedad == Nombre);

            if (BuscarUno != null)
            {
                return BuscarUno.Valor;
            }
            // A missing name yields an empty string rather than null, so callers comparing the
            // result, for example against "4", simply get no match.
            return "";
        }

        //Tabla Chip

        public void EmptyChips()
        {
            List<Chip> Registros = Contexto.Chip.ToList();
            if (Registros.Count > 0)
            {
                Contexto.RemoveRange(Registros);
                Contexto.SaveChanges();
                // Reloads the chip set after the delete so the context's local view matches the
                // emptied table.
                Contexto.Chip.Load();
            }

        }

        public void SetChips(List<ResponseChips> Chips)
        {
            // Loads all stored chips once and matches each incoming item in memory by Id. Matched
            // rows have their fields overwritten and unmatched items are added. Stored chips
            // missing from the list are kept, and Respuesta and MarcarAsignar are left as they
            // were.
            var ListaAnterior = Contexto.Chip.ToList();
            foreach (var Item in Chips)
            {
                var Registro = ListaAnterior.FirstOrDefault(ch => ch.Id == Item.Id);
                if (Registro != null)
                {
                    Registro.Estatus = Item.Estatus;
                    Registro.SerieSIM = Item.SerieSIM;
                    Registro.Tipo = Item.Tipo;
                    Registro.UsuarioAsignado = Item.UsuarioAsignado;
                    Registro.Aceptado = Item.Aceptado;
                    Registro.Msisdn = Item.Msisdn;
                    Registro.IdUsuario = Item.IdUsuario;
                    Registro.EstatusChip = Item.EstatusChip;
                }
                else
                {
                    Contexto.Chip.Add(new()
                    {
                        Id = Item.Id,
                        Estatus = Item.Estatus,
                        SerieSIM = Item.SerieSIM,
                        Tipo = Item.Tipo,
                        Msisdn = Item.Msisdn,
                        IdUsuario = Item.IdUsuario,
                        UsuarioAsignado = Item.UsuarioAsignado,
                        Aceptado = Item.Aceptado,
                        EstatusChip = Item.EstatusChip
                    });
                }
            }
            Contexto.SaveChanges();
        }
        public void UpdateRespuesta(long Id, int Respuesta)
        {
            // First throws when no stored chip has this Id.
            var Registro = Contexto.Chip.First(ch => ch.Id == Id);
            Registro.Respuesta = Respuesta;
            Contexto.SaveChanges();
        }
        public void UpdateAsignacion(long Id, bool IsAsignado)
        {
            var Registro = Contexto.Chip.First(ch => ch.Id == Id);
            Registro.MarcarAsignar = IsAsignado;
            Contexto.SaveChanges();
        }
        public async Task<List<Chip>> GetChip(string Tipo = "", int Pagina = 1, string Estatus = "", string TxtSrch = "", int IdVendedor = 0)
        {
            // Each filter below is joined to the others with And.
            ExpressionStarter<Chip> BusquedaUsuario = PredicateBuilder.New<Chip>();
            bool HayResultado = false;
            // The query filters on the given vendor only when a vendor id is passed and the stored
            // role is "4". Otherwise it filters on the stored IdUsuario setting, which must parse
            // as an integer.
            if (IdVendedor != 0 && GetPropiedad("IdRol") == "4")
            {
                BusquedaUsuario = BusquedaUsuario.And(ch => ch.IdUsuario == IdVendedor);
                HayResultado = true;
            }
            else
            {
                BusquedaUsuario = BusquedaUsuario.And(ch => ch.IdUsuario == Int32.Parse(GetPropiedad("IdUsuario")));
                HayResultado = true;
            }
            // A search text matches the SIM serial or the MSISDN exactly and replaces the type and
            // status filters.
            if (TxtSrch != "")
            {
                BusquedaUsuario = BusquedaUsuario.And(ch => ch.SerieSIM.Equals(TxtSrch) || ch.Msisdn.Equals(TxtSrch));
                HayResultado = true;
            }
            else
            {
                if (Tipo != "")
                {
                    BusquedaUsuario = BusquedaUsuario.And(ch => ch.Tipo.ToLower() == Tipo.ToLower());
                    HayResultado = true;
                }
                if (Estatus != "")
                {
                    // Status names are compared ignoring case. "pendiente" means no answer yet,
                    // "aceptado" and "rechazado" exclude sold chips, and "vendido" means accepted
                    // with EstatusChip 1. An unrecognised status adds no clause.
                    if (Estatus.Equals("pendiente", StringComparison.CurrentCultureIgnoreCase))
                    {
                        BusquedaUsuario = BusquedaUsuario.And(ch => ch.Aceptado == null);
                    }
                    if (Estatus.Equals("aceptado", StringComparison.CurrentCultureIgnoreCase))
                    {
                        BusquedaUsuario = BusquedaUsuario.And(ch => ch.Aceptado == 1 && ch.EstatusChip != 1);
                    }
                    if (Estatus.Equals("rechazado", StringComparison.CurrentCultureIgnoreCase))
                    {
                        BusquedaUsuario = BusquedaUsuario.And(ch => ch.Aceptado == 0 && ch.EstatusChip != 1);
                    }
                    if (Estatus.Equals("vendido", StringComparison.CurrentCultureIgnoreCase))
                    {
                        BusquedaUsuario = BusquedaUsuario.And(ch => ch.Aceptado == 1 && ch.EstatusChip == 1);
                    }
                    HayResultado = true;
                }

            }
            if (!HayResultado)
            {
                BusquedaUsuario = BusquedaUsuario.Or(ch => true);
            }
            // Each page holds 15 chips ordered by Id; for example, page 3 skips 30 chips and
            // returns chips 31 to 45.
            return await Contexto.Chip.Where(BusquedaUsuario).OrderBy(ch => ch.Id).Skip(15 * (Pagina - 1)).Take(15).ToListAsync();
        }
        public List<Chip> GetChipRespuesta()
        {
            // Returns the chips whose Respuesta has been set, for example through UpdateRespuesta.
            return Contexto.Chip.Where(ch => ch.Respuesta != null).ToList();
        }
        public List<Chip> GetChipIsAsignado()
        {
            return Contexto.Chip.Where(ch => ch.MarcarAsignar == true).ToList();
        }

        //Tabla Vendedor

        public void EmptyVendedores()
        {
            List<Vendedor> Registros = Contexto.Vendedor.ToList();
            if (Registros.Count > 0)
            {
                Contexto.RemoveRange(Registros);
                Contexto.SaveChanges();
                Contexto.Vendedor.Load();
            }

        }

        public void SetVendedores(List<ResponseVendedores> Lista)
        {
            List<Vendedor> ListaVendedores = Contexto.Vendedor.ToList();

            foreach (var Item in Lista)
            {
                // Vendors are keyed by the response's IdUsuario. Known ids get their name updated,
                // new ids are added, and stored vendors absent from the list are kept.
                var VendedorLocal = ListaVendedores.FirstOrDefault(vd => vd.Id == Item.IdUsuario);
                if (VendedorLocal != null)
                {
                    VendedorLocal.Nombre = Item.Nombre;
                }
                else
                {
                    Contexto.Vendedor.Add(new()
                    {
                        Id = Item.IdUsuario,
                        Nombre = Item.Nombre
                    });
                }
            }
            Contexto.SaveChanges();
        }

        public async Task<List<Vendedor>> GetVendedores()
        {
            return await Contexto.Vendedor.OrderBy(vd => vd.Nombre).ToListAsync();
        }
    }
}
