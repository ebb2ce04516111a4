// Stand-in for the device members of Microsoft.Maui.Essentials (ApplicationModel, Devices, Storage), which
// only a phone provides: a phone running Android, the app's data folder on this machine, and the app's name
// and versions read from the app's own assembly (the csproj's ApplicationTitle, ApplicationDisplayVersion
// and ApplicationVersion).
using System.Reflection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;

namespace Microsoft.Maui.ApplicationModel
{
    public enum AppTheme
    {
        Unspecified,
        Light,
        Dark
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Granted
    }

    public static class AppInfo
    {
        public static string Name => Leer("ApplicationTitle");
        public static string VersionString => Leer("ApplicationDisplayVersion");
        public static string BuildString => Leer("ApplicationVersion");

        private static string Leer(string Clave)
        {
            Assembly? Ensamblado = Application.Current?.GetType().Assembly ?? Assembly.GetEntryAssembly();
            return Ensamblado?.GetCustomAttributes<AssemblyMetadataAttribute>().FirstOrDefault(at => at.Key == Clave)?.Value ?? string.Empty;
        }
    }

    public static class Permissions
    {
        // What the person allowed, for each install of the app (its data folder).
        private static readonly HashSet<string> Concedidos_ = new HashSet<string>();

        public abstract class BasePermission
        {
        }

        public class Camera : BasePermission
        {
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            lock (Concedidos_)
            {
                bool Concedido = Concedidos_.Contains(typeof(TPermission).Name + "|" + FileSystem.AppDataDirectory);
                return Task.FromResult(Concedido ? PermissionStatus.Granted : PermissionStatus.Denied);
            }
        }

        // The person taps Allow.
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            lock (Concedidos_)
            {
                // Grants at once with no prompt, whereas MAUI shows the system dialog and can
                // return Denied.
                Concedidos_.Add(typeof(TPermission).Name + "|" + FileSystem.AppDataDirectory);
            }
            return Task.FromResult(PermissionStatus.Granted);
        }
    }
}

namespace Microsoft.Maui.Devices
{
    public readonly struct DevicePlatform
    {
        private readonly string Nombre_;
        private DevicePlatform(string Nombre)
        {
            Nombre_ = Nombre;
        }
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public override string ToString()
        {
            return Nombre_;
        }
    }

    public interface IDeviceInfo
    {
        DevicePlatform Platform { get; }
    }

    public static class DeviceInfo
    {
        private sealed class Telefono : IDeviceInfo
        {
            /// <summary>
            /// Always Android here, whatever machine runs the app, whereas MAUI reports the real
            /// platform.
            /// </summary>
            public DevicePlatform Platform => DevicePlatform.Android;
        }
        public static IDeviceInfo Current { get; } = new Telefono();
    }
}

namespace Microsoft.Maui.Storage
{
    public static class FileSystem
    {
        public static string AppDataDirectory
        {
            get
            {
                // Built from the app title under local application data, not the per-app private
                // folder MAUI uses on Android.
                string Carpeta = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), Microsoft.Maui.ApplicationModel.AppInfo.Name);
                Directory.CreateDirectory(Carpeta);
                return Carpeta;
            }
        }
    }
}
