// Stand-in for the game's server program: loads the mod, then serves its pages where --urls says.
var app = await SPTarkov.Server.SptServer.Build(args, typeof(RaidRecord.WebUI.WebDataContext).Assembly);
await app.RunAsync();
