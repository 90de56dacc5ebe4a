// The server's start. Its database, game configuration, servers and admin panel are joined up by the server issue.
Console.Error.WriteLine("RENVOLOR.Startup: the server start is not joined up yet.");
return 1;
