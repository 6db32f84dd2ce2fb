/*
 * When the server loads, this registers MudBlazor component services on the shared web application
 * builder. It then logs the current local date and time, followed by the RaidRecord page address,
 * which is the HTTP server's listening URL with "/RaidRecord" appended.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using MudBlazor.Services;
using RaidRecord.Core.Configs;
using SPTarkov.DI.Annotations;
using SPTarkov.Server.Core.DI;
using SPTarkov.Server.Core.Servers;

namespace RaidRecord
{
    [Injectable(InjectionType.Scoped)]
    internal class RaidRecordMod : IOnLoad
    {
        private readonly ModConfig _modConfig;
        private readonly HttpServer _httpServer;
        private readonly WebApplicationBuilder _builder;

        public RaidRecordMod(ModConfig modConfig,
            HttpServer httpServer,
            WebApplicationBuilder builder)
        {
            _modConfig = modConfig;
            _httpServer = httpServer;
            _builder = builder;
        }

        public Task OnLoad()
        {
            // The services go into the builder's collection, so they take effect only if this runs
            // before the builder is built.
            _builder.Services.AddMudServices();
            _modConfig.Info($"{DateTime.Now.ToLongDateString()} {DateTime.Now.ToLongTimeString()}");
            _modConfig.Info("WeiUI run at " + _httpServer.ListeningUrl() + "/RaidRecord");
            return Task.CompletedTask;
        }
    }
}
