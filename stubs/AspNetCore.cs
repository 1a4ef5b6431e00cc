// Stand-in for the Volo.Abp.AspNetCore.Mvc packages, which no registry here serves: each application service class of
// the module assemblies is served over HTTP by the conventional routes, and exceptions become error responses.
// Also a stand-in for the sign-in server, which is not rebuilt: HTTP Basic against the configuration's "Users".
using System.ComponentModel;
using System.Reflection;
using System.Security.Claims;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Volo.Abp;
using Volo.Abp.Application.Services;
using Volo.Abp.Authorization;
using Volo.Abp.Domain.Entities;
using Volo.Abp.ExceptionHandling;
using Volo.Abp.Reflection;

namespace Microsoft.AspNetCore.Builder
{
    public static class AbpApplicationBuilderExtensions
    {
        private static readonly string[] VerbWords = ["Get", "Create", "Add", "Insert", "Update", "Delete", "Remove"];

        public static void InitializeApplication(this WebApplication app)
        {
            app.Services.GetRequiredService<IAbpApplicationWithExternalServiceProvider>().Initialize(app.Services);
            app.Use(SignIn);
            app.Use((context, next) => HandleErrorsAsync(app.Logger, context, next));
            var serviceTypes = app.Services.GetRequiredService<ITypeFinder>().Types
                .Where(t => t.IsClass && !t.IsAbstract && t.IsAssignableTo(typeof(IApplicationService)));
            foreach (var type in serviceTypes)
            {
                foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.ReturnType.IsAssignableTo(typeof(Task))))
                {
                    MapAction(app, type, method);
                }
            }
        }

        private static void MapAction(WebApplication app, Type type, MethodInfo method)
        {
            var name = method.Name.RemovePostFix("Async");
            var verbWord = VerbWords.FirstOrDefault(name.StartsWith);
            // Only these prefixes choose the verb. Methods starting with Put or Patch get POST
            // here, and a Put, Post or Patch prefix stays in the path segment; ABP strips these
            // prefixes and uses PUT, POST and PATCH.
            var verb = verbWord switch { "Get" => "GET", "Update" => "PUT", "Delete" or "Remove" => "DELETE", _ => "POST" };
            var path = "/api/app/" + type.Name.RemovePostFix("AppService").ToKebabCase();
            // Only these three names get an {id} segment, whereas ABP adds one for any action with
            // an id parameter. Elsewhere an id parameter finds no route value, so a value type
            // such as Guid receives its default.
            if (name is "Get" or "Update" or "Delete")
            {
                path += "/{id}";
            }
            else if (name is not ("GetList" or "Create"))
            {
                path += "/" + name[(verbWord?.Length ?? 0)..].ToKebabCase();
            }
            app.MapMethods(path, [verb], (RequestDelegate)(async context =>
            {
                var query = context.Request.Query;
                var args = new List<object?>();
                foreach (var parameter in method.GetParameters())
                {
                    var parameterType = parameter.ParameterType;
                    if (IsSimple(parameterType))
                    {
                        args.Add(FromString(parameterType, parameter.Name == "id" ? context.Request.RouteValues["id"]?.ToString() : query[parameter.Name!]));
                    }
                    else if (verb is "POST" or "PUT")
                    {
                        args.Add(await context.Request.ReadFromJsonAsync(parameterType));
                    }
                    else
                    {
                        var input = Activator.CreateInstance(parameterType);
                        foreach (var property in parameterType.GetProperties().Where(p => p.CanWrite && query.ContainsKey(p.Name)))
                        {
                            property.SetValue(input, FromString(property.PropertyType, query[property.Name]));
                        }
                        args.Add(input);
                    }
                }
                var task = (Task)method.Invoke(context.RequestServices.GetRequiredService(type), args.ToArray())!;
                await task;
                if (!method.ReturnType.IsGenericType)
                {
                    context.Response.StatusCode = StatusCodes.Status204NoContent;
                    return;
                }
                await context.Response.WriteAsJsonAsync(task.GetType().GetProperty("Result")!.GetValue(task), method.ReturnType.GenericTypeArguments[0]);
            }));
        }

        private static bool IsSimple(Type type) => TypeDescriptor.GetConverter(type).CanConvertFrom(typeof(string));

        private static object? FromString(Type type, string? value)
        {
            return string.IsNullOrEmpty(value) ? null : TypeDescriptor.GetConverter(type).ConvertFromInvariantString(value);
        }

        private static async Task HandleErrorsAsync(ILogger logger, HttpContext context, Func<Task> next)
        {
            try
            {
                await next();
            }
            catch (Exception exception)
            {
                logger.LogWarning(exception, "{Method} {Path} failed", context.Request.Method, context.Request.Path);
                context.Response.StatusCode = exception switch
                {
                    AbpAuthorizationException => context.User.Identity?.IsAuthenticated == true ? 403 : 401,
                    EntityNotFoundException => 404,
                    IBusinessException => 403,
                    _ => 500
                };
                await context.Response.WriteAsJsonAsync(new { error = new { code = (exception as IHasErrorCode)?.Code, message = exception.Message } });
            }
        }

        private static Task SignIn(HttpContext context, Func<Task> next)
        {
            var header = context.Request.Headers.Authorization.ToString();
            if (header.StartsWith("Basic "))
            {
                var pair = Encoding.UTF8.GetString(Convert.FromBase64String(header[6..])).Split(':', 2);
                var user = context.RequestServices.GetRequiredService<IConfiguration>().GetSection("Users").GetChildren()
                    .FirstOrDefault(u => pair.Length == 2 && u["UserName"] == pair[0] && u["Password"] == pair[1]);
                if (user != null)
                {
                    var claims = user.GetSection("Permissions").GetChildren().Select(p => new Claim(ApplicationService.PermissionClaimType, p.Value!));
                    context.User = new ClaimsPrincipal(new ClaimsIdentity(claims.Append(new Claim(ClaimTypes.Name, pair[0])), "Basic"));
                }
            }
            return next();
        }
    }
}
