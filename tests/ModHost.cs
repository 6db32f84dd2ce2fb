using Bunit;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using RaidRecord.Core.Locals;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using RaidRecord.WebUI;
using RaidRecord.WebUI.Layouts;
using SPTarkov.Server;

namespace RaidRecord.Tests;

/// <summary>
/// The mod as the stand-in server composes it, on a fresh copy of the sample data, with bUnit
/// rendering its pages.
/// </summary>
public class ModHost : BunitContext, IDisposable
{
    public const string Lena = "675a1b2c3d4e5f6071829301";
    public const string NoName = "675a1b2c3d4e5f6071829311";

    public readonly string Folder = Directory.CreateTempSubdirectory("raidrecord").FullName;
    public readonly WebApplication App;

    public ModHost()
    {
        foreach (var dir in new[] { "config", "locals", "records", "user" })
        {
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, dir), "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(Folder, Path.GetRelativePath(AppContext.BaseDirectory, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target)!);
                File.Copy(file, target);
            }
        }
        App = SptServer.Build(["--applicationName=Server", $"--SptModPath={Folder}", $"--SptUserPath={Folder}/user"], typeof(WebDataContext).Assembly).Result;
        // The services that the server registered, less those that bUnit gives its renderer.
        var bunits = Services.Select(own => own.ServiceType).ToHashSet();
        foreach (var service in App.Services.GetRequiredService<WebApplicationBuilder>().Services)
        {
            if (!bunits.Contains(service.ServiceType)) Services.Add(service);
        }
        JSInterop.Mode = JSRuntimeMode.Loose;
        // A page with several raid tabs renders hundreds of times; on a busy machine that takes
        // longer than bUnit's default second.
        DefaultWaitTimeout = TimeSpan.FromSeconds(10);
    }

    /// <summary>MudBlazor's services can only be disposed of asynchronously.</summary>
    void IDisposable.Dispose() => DisposeAsync().AsTask().GetAwaiter().GetResult();

    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    public I18N I18N => Get<I18N>();

    public IRenderedComponent<T> Open<T>(string account = Lena) where T : IComponent
    {
        Get<WebDataContext>().CurrAccount = account;
        return Render<T>();
    }

    /// <summary>Clicks the button and waits until the click has run.</summary>
    public static void Click(IRenderedComponent<IComponent> cut, string text)
        => cut.FindAll("button").First(button => button.TextContent.Trim() == text).ClickAsync(new()).GetAwaiter().GetResult();

    /// <summary>The page's layout, rendered again.</summary>
    public static IRenderedComponent<MainLayout> Layout(IRenderedComponent<IComponent> page)
    {
        var layout = page.FindComponent<MainLayout>();
        layout.Render();
        return layout;
    }

    public IEnumerable<string> Snackbars => Get<ISnackbar>().ShownSnackbars.Select(bar => bar.Message);

    public string ReadFile(string path) => File.ReadAllText(Path.Combine(Folder, path));
}
