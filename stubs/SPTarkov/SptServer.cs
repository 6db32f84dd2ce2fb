// Stand-in for the game's server: registers its own [Injectable] classes and the mods', calls
// each IOnLoad, then serves the mods' routable pages.
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using SPTarkov.DI.Annotations;
using SPTarkov.Server.Core.DI;

namespace SPTarkov.Server;

public static class SptServer
{
    internal static Assembly[] Mods = [];

    public static async Task<WebApplication> Build(string[] args, params Assembly[] mods)
    {
        Mods = mods;
        var builder = WebApplication.CreateBuilder(args);
        builder.WebHost.UseStaticWebAssets();
        foreach (var assembly in mods.Prepend(typeof(SptServer).Assembly))
        {
            Register(builder.Services, assembly);
        }
        builder.Services.AddSingleton(builder);
        builder.Services.AddRazorComponents().AddInteractiveServerComponents();

        using (var services = builder.Services.BuildServiceProvider())
        using (var scope = services.CreateScope())
        {
            // The OnLoad calls run in registration order, this stub's own types first and then the
            // mods', because this stub's Injectable attribute carries no priority. The SPT server
            // instead orders its OnLoad calls by the TypePriority that each Injectable attribute
            // names.
            foreach (var onLoad in scope.ServiceProvider.GetServices<IOnLoad>())
            {
                await onLoad.OnLoad();
            }
        }

        var app = builder.Build();
        app.UseAntiforgery();
        app.MapStaticAssets();
        app.MapRazorComponents<App>().AddInteractiveServerRenderMode().AddAdditionalAssemblies(mods);
        return app;
    }

    private static void Register(IServiceCollection services, Assembly assembly)
    {
        foreach (var type in assembly.GetTypes())
        {
            var lifetime = type.GetCustomAttribute<InjectableAttribute>()?.InjectionType switch
            {
                InjectionType.Singleton => ServiceLifetime.Singleton,
                InjectionType.Transient => ServiceLifetime.Transient,
                InjectionType.Scoped => ServiceLifetime.Scoped,
                _ => (ServiceLifetime?)null
            };
            if (lifetime is not { } life) continue;
            services.Add(new ServiceDescriptor(type, type, life));
            foreach (var contract in type.GetInterfaces())
            {
                services.Add(type.IsGenericTypeDefinition
                    ? new ServiceDescriptor(contract.GetGenericTypeDefinition(), type, life)
                    : new ServiceDescriptor(contract, provider => provider.GetRequiredService(type), life));
            }
        }
    }
}

/// <summary>The page around the mods' pages: rendered on the server's circuit, without prerendering.</summary>
public class App : ComponentBase
{
    private static readonly IComponentRenderMode Mode = new InteractiveServerRenderMode(prerender: false);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<!DOCTYPE html>");
        builder.OpenElement(1, "html");
        builder.OpenElement(2, "head");
        builder.AddMarkupContent(3, "<meta charset=\"utf-8\"><base href=\"/\">");
        builder.OpenComponent<HeadOutlet>(4);
        builder.AddComponentRenderMode(Mode);
        builder.CloseComponent();
        builder.CloseElement();
        builder.OpenElement(5, "body");
        builder.OpenComponent<Routes>(6);
        builder.AddComponentRenderMode(Mode);
        builder.CloseComponent();
        // MudBlazor's script is loaded before the circuit starts: the one that the mod's layout
        // adds to the page loads too late for the first render's calls into it.
        builder.AddMarkupContent(7, "<script src=\"_content/MudBlazor/MudBlazor.min.js\"></script><script src=\"_framework/blazor.web.js\"></script>");
        builder.CloseElement();
        builder.CloseElement();
    }
}

public class Routes : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Router>(0);
        builder.AddComponentParameter(1, nameof(Router.AppAssembly), typeof(Routes).Assembly);
        builder.AddComponentParameter(2, nameof(Router.AdditionalAssemblies), SptServer.Mods);
        builder.AddComponentParameter(3, nameof(Router.Found), (RenderFragment<RouteData>)(route => view =>
        {
            view.OpenComponent<RouteView>(0);
            view.AddComponentParameter(1, nameof(RouteView.RouteData), route);
            view.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
