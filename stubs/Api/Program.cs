// Stand-in for the BRINEBEX REST API server that App_Movil calls: the endpoints of Setting/ApiMovil.cs,
// computed from the state loaded at start from datos.json (or --datos FILE); changes last while it runs.
// Start: dotnet run --project stubs/Api -- --urls http://127.0.0.1:5080
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml.Linq;

namespace Api
{
    public class Usuario
    {
        public int IdUsuario { get; set; }
        public string Email { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        [JsonPropertyName("Usuario")]
        public string Nombre { get; set; } = string.Empty;
        public int IdRol { get; set; }
        public int IdSupervisor { get; set; }
    }

    public class Chip
    {
        public long Id { get; set; }
        public string SerieSIM { get; set; } = string.Empty;
        public string Msisdn { get; set; } = string.Empty;
        public string Tipo { get; set; } = string.Empty;
        public int IdUsuario { get; set; }
        public int? Aceptado { get; set; }
        public int? EstatusChip { get; set; }
    }

    public class Version
    {
        public string SO { get; set; } = string.Empty;
        public string VERSION { get; set; } = string.Empty;
        public int BUILD { get; set; }
    }

    public class Producto
    {
        public string Tipo { get; set; } = string.Empty;
        public string Monto { get; set; } = string.Empty;
        public string Descripcion { get; set; } = string.Empty;
    }

    public class Datos
    {
        public List<Usuario> Usuarios { get; set; } = new List<Usuario>();
        public List<Chip> Chips { get; set; } = new List<Chip>();
        public List<Version> Versiones { get; set; } = new List<Version>();
        public List<Producto> Productos { get; set; } = new List<Producto>();
    }

    public record RequestLogin(string Email, string Password, bool SessionActive);
    public record RequestRestablecer(string Passsword);
    public record RequestRespuesta(long Id, int Respuesta);
    public record RequestAsignar(List<string> SerieSIM, int IdUsuario);

    public static class Servidor
    {
        private const int PorPagina = 15;

        public static void Main(string[] args)
        {
            Crear(args).Run();
        }

        public static WebApplication Crear(string[] args)
        {
            WebApplicationBuilder Constructor = WebApplication.CreateBuilder(args);
            Constructor.Logging.ClearProviders();
            Constructor.Services.ConfigureHttpJsonOptions(op => op.SerializerOptions.PropertyNamingPolicy = null);
            string Archivo = Constructor.Configuration["datos"] ?? Path.Combine(AppContext.BaseDirectory, "datos.json");
            Datos Estado = JsonSerializer.Deserialize<Datos>(File.ReadAllText(Archivo))!;
            Constructor.Services.AddSingleton(Estado);
            WebApplication App = Constructor.Build();

            Dictionary<string, Usuario> Sesiones = new Dictionary<string, Usuario>();
            int Folio = 1000;

            // Every call but Login and Home/Version needs the Bearer token that Login issued.
            App.Use(async (Contexto, Siguiente) =>
            {
                string Ruta = Contexto.Request.Path.Value ?? string.Empty;
                if (!Ruta.StartsWith("/Usuario/Login", StringComparison.OrdinalIgnoreCase) && !Ruta.StartsWith("/Home/Version", StringComparison.OrdinalIgnoreCase))
                {
                    string Token = Contexto.Request.Headers.Authorization.ToString().Replace("Bearer ", string.Empty);
                    lock (Estado)
                    {
                        if (!Sesiones.TryGetValue(Token, out Usuario? Actual))
                        {
                            Contexto.Response.StatusCode = StatusCodes.Status401Unauthorized;
                            return;
                        }
                        Contexto.Items["Usuario"] = Actual;
                    }
                }
                await Siguiente(Contexto);
            });

            App.MapGet("/Home/Version/{OS}", (string OS) =>
            {
                lock (Estado)
                {
                    return Results.Ok(Estado.Versiones.Where(vr => vr.SO.Equals(OS, StringComparison.OrdinalIgnoreCase)).ToList());
                }
            });

            App.MapPost("/Usuario/Login", (RequestLogin Request) =>
            {
                lock (Estado)
                {
                    Usuario? Encontrado = Estado.Usuarios.FirstOrDefault(us => us.Email.Equals(Request.Email, StringComparison.OrdinalIgnoreCase) && us.Password == Request.Password);
                    if (Encontrado == null)
                    {
                        return Results.Unauthorized();
                    }
                    string Token = Guid.NewGuid().ToString("N");
                    Sesiones[Token] = Encontrado;
                    return Results.Json(new { Token }, statusCode: StatusCodes.Status202Accepted);
                }
            });

            App.MapGet("/Usuario/Datos", (HttpContext Contexto) =>
            {
                Usuario Actual = (Usuario)Contexto.Items["Usuario"]!;
                return Results.Ok(new { Usuario = Actual.Nombre, Actual.Email, Actual.IdUsuario, Actual.IdRol });
            });

            App.MapGet("/Usuario/Vendedores", (HttpContext Contexto) =>
            {
                Usuario Actual = (Usuario)Contexto.Items["Usuario"]!;
                lock (Estado)
                {
                    return Results.Ok(Estado.Usuarios.Where(us => us.IdSupervisor == Actual.IdUsuario).Select(us => new { us.IdUsuario, Nombre = us.Nombre }).ToList());
                }
            });

            App.MapGet("/Usuario/Vendedores/{id:int}", (int id) =>
            {
                lock (Estado)
                {
                    List<Chip> DelVendedor = Estado.Chips.Where(ch => ch.IdUsuario == id).ToList();
                    return Results.Ok(new
                    {
                        Pendientes = DelVendedor.Count(ch => EsEstatus(ch, "pendiente")),
                        Aceptados = DelVendedor.Count(ch => EsEstatus(ch, "aceptado")),
                        Rechazados = DelVendedor.Count(ch => EsEstatus(ch, "rechazado")),
                        Vendidos = DelVendedor.Count(ch => EsEstatus(ch, "vendido"))
                    });
                }
            });

            App.MapPut("/Usuario/Restablecer", (HttpContext Contexto, RequestRestablecer Request) =>
            {
                lock (Estado)
                {
                    ((Usuario)Contexto.Items["Usuario"]!).Password = Request.Passsword;
                }
                return Results.Ok();
            });

            App.MapGet("/Chip", (HttpContext Contexto, string? Tipo, int? Page, int? Count, string? Estatus, string? TxtSrch, int? IdVendedor) =>
            {
                Usuario Actual = (Usuario)Contexto.Items["Usuario"]!;
                int Dueno = Actual.IdRol == 4 && (IdVendedor ?? 0) != 0 ? IdVendedor!.Value : Actual.IdUsuario;
                lock (Estado)
                {
                    IEnumerable<Chip> Lista = Estado.Chips.Where(ch => ch.IdUsuario == Dueno);
                    if (!string.IsNullOrEmpty(TxtSrch))
                    {
                        Lista = Lista.Where(ch => ch.SerieSIM == TxtSrch || ch.Msisdn == TxtSrch);
                    }
                    else
                    {
                        Lista = Lista.Where(ch => string.IsNullOrEmpty(Tipo) || ch.Tipo.Equals(Tipo, StringComparison.OrdinalIgnoreCase));
                        Lista = Lista.Where(ch => string.IsNullOrEmpty(Estatus) || EsEstatus(ch, Estatus));
                    }
                    List<Chip> Encontrados = Lista.ToList();
                    if (Count == 1)
                    {
                        return Results.Ok(new { LimitPagina = (Encontrados.Count + PorPagina - 1) / PorPagina });
                    }
                    List<Chip> Pagina = Encontrados.Skip(PorPagina * (Math.Max(Page ?? 1, 1) - 1)).Take(PorPagina).ToList();
                    if (Pagina.Count == 0)
                    {
                        return Results.NotFound();
                    }
                    return Results.Ok(Pagina.Select(ch => new
                    {
                        ch.Id,
                        ch.SerieSIM,
                        ch.Tipo,
                        Estatus = NombreEstatus(ch),
                        UsuarioAsignado = Estado.Usuarios.First(us => us.IdUsuario == ch.IdUsuario).Nombre,
                        ch.Msisdn,
                        ch.IdUsuario,
                        ch.EstatusChip,
                        ch.Aceptado
                    }).ToList());
                }
            });

            App.MapPut("/Chip/Respuesta", (HttpContext Contexto, List<RequestRespuesta> Request) =>
            {
                Usuario Actual = (Usuario)Contexto.Items["Usuario"]!;
                lock (Estado)
                {
                    foreach (RequestRespuesta Item in Request)
                    {
                        Chip? Registro = Estado.Chips.FirstOrDefault(ch => ch.Id == Item.Id && ch.IdUsuario == Actual.IdUsuario);
                        if (Registro != null)
                        {
                            Registro.Aceptado = Item.Respuesta;
                        }
                    }
                }
                return Results.Ok();
            });

            App.MapPut("/Chip/Vender/{SerieSIM}", (HttpContext Contexto, string SerieSIM) =>
            {
                Usuario Actual = (Usuario)Contexto.Items["Usuario"]!;
                XElement Resultado = new XElement("TopUpResult");
                lock (Estado)
                {
                    Chip? Registro = Estado.Chips.FirstOrDefault(ch => ch.SerieSIM == SerieSIM && ch.IdUsuario == Actual.IdUsuario);
                    if (Registro == null)
                    {
                        Resultado.Add(new XElement("errorMessage", "El chip " + SerieSIM + " no esta asignado a este usuario."));
                    }
                    else if (Registro.EstatusChip == 1)
                    {
                        Resultado.Add(new XElement("errorMessage", "El chip " + SerieSIM + " ya fue vendido."));
                    }
                    else if (Registro.Aceptado != 1)
                    {
                        Resultado.Add(new XElement("errorMessage", "El chip " + SerieSIM + " no ha sido aceptado."));
                    }
                    else
                    {
                        Registro.EstatusChip = 1;
                        Folio++;
                        Producto? Vendido = Estado.Productos.FirstOrDefault(pr => pr.Tipo.Equals(Registro.Tipo, StringComparison.OrdinalIgnoreCase));
                        Resultado.Add(new XElement("folio", Folio),
                            new XElement("vendido", "Chip " + SerieSIM + " vendido, número " + Registro.Msisdn),
                            new XElement("date", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
                            new XElement("producto", new XElement("description", Vendido?.Descripcion ?? string.Empty), new XElement("amount", Vendido?.Monto ?? string.Empty)));
                    }
                }
                XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
                XNamespace Servicio = "http://webservice/";
                XDocument Documento = new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap),
                    new XElement(Soap + "Body", new XElement(Servicio + "doOrderResponse", new XAttribute(XNamespace.Xmlns + "ns2", Servicio), Resultado))));
                return Results.Text(Documento.ToString(), "text/xml");
            });

            App.MapPut("/Chip/Asignar", (HttpContext Contexto, RequestAsignar Request) =>
            {
                Usuario Actual = (Usuario)Contexto.Items["Usuario"]!;
                lock (Estado)
                {
                    Usuario? Vendedor = Estado.Usuarios.FirstOrDefault(us => us.IdUsuario == Request.IdUsuario && us.IdSupervisor == Actual.IdUsuario);
                    if (Vendedor == null)
                    {
                        return Results.BadRequest();
                    }
                    foreach (Chip Registro in Estado.Chips.Where(ch => ch.IdUsuario == Actual.IdUsuario && Request.SerieSIM.Contains(ch.SerieSIM)))
                    {
                        Registro.IdUsuario = Vendedor.IdUsuario;
                        Registro.Aceptado = null;
                    }
                }
                return Results.Ok();
            });

            return App;
        }

        // The same rules as the app's FuncionSQLite.GetChip.
        private static bool EsEstatus(Chip Registro, string Estatus)
        {
            return Estatus.ToLowerInvariant() switch
            {
                "pendiente" => Registro.Aceptado == null,
                "aceptado" => Registro.Aceptado == 1 && Registro.EstatusChip != 1,
                "rechazado" => Registro.Aceptado == 0 && Registro.EstatusChip != 1,
                "vendido" => Registro.Aceptado == 1 && Registro.EstatusChip == 1,
                _ => true
            };
        }

        private static string NombreEstatus(Chip Registro)
        {
            return new[] { "Vendido", "Aceptado", "Rechazado", "Pendiente" }.First(es => EsEstatus(Registro, es));
        }
    }
}
