// Stand-in for MAUI's Android host: runs App_Movil on this machine. Set URL_API to the API stand-in first.
// Each line read is a touch (see Anfitrion.cs); with input from a file or a pipe it waits, as a person
// would, until the screen has settled and shows what the line touches.
using Host;

Anfitrion Telefono = new Anfitrion(Console.WriteLine);
Telefono.Iniciar();
string? Linea;
while ((Linea = Console.ReadLine()) != null && Linea.Trim() != "exit")
{
    if (Linea.Trim().Length == 0)
    {
        continue;
    }
    DateTime Limite = DateTime.Now.AddSeconds(15);
    bool Hecho = false;
    while (!Hecho && DateTime.Now < Limite)
    {
        if (Console.IsInputRedirected && DateTime.Now - Telefono.UltimaSalida < TimeSpan.FromSeconds(1.5))
        {
            Thread.Sleep(100);
            continue;
        }
        Hecho = Telefono.Ejecutar(Linea);
        if (!Hecho && !Console.IsInputRedirected)
        {
            break;
        }
        if (!Hecho)
        {
            Thread.Sleep(200);
        }
    }
    if (!Hecho)
    {
        Console.WriteLine("?? nothing on the screen answers \"" + Linea + "\"");
    }
}
while (Linea == null && DateTime.Now - Telefono.UltimaSalida < TimeSpan.FromSeconds(3))
{
    Thread.Sleep(100);
}
Telefono.Detener();
