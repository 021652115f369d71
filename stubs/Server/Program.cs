// Stand-in for the app's remote servers (taxi backend, map web services, push registration, card
// provider), written for this project. Options: --urls <address> (default http://localhost:5080),
// --step <seconds> (stand-in drivers' step, default 5), --geo local|map (address lookups through
// the taxi backend or the map service, default map).
ZensaBex.Server.ServerApp.Build(args).Run();
