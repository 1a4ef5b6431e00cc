/*
 * Hosts GbjlHostModule's modules: register, build, initialize, then serve requests.
 */
using Zalvotia.Ics.Gbjl;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddApplication<GbjlHostModule>();
var app = builder.Build();
app.InitializeApplication();
app.Run();
