/*
 * Builds the plug-in's Autofac container when the host constructs the plug-in, and disposes it on
 * Dispose. It registers the host's services, a file logger next to the assembly, and the listed
 * services and client as single instances. Every loaded type marked with PrecreationAttribute is
 * also registered and auto-activated, so it is created when the container is built. The payment
 * processor's registration with the host is handed to the container's disposer, so disposing the
 * container also disposes that registration.
 */
using System.Reflection;
using Autofac;
using Plugin.Sdk.Attributes;
using Resto.Front.Api;
using Serilog;

namespace Plugin.App;

public static class PluginContext
{
    public static IContainer Container { get; set; }
}

public sealed class NewPayPlugin : IFrontPlugin
{
    public NewPayPlugin()
    {
        var operations = Resto.Front.Api.PluginContext.Operations;
        var assembly = typeof(NewPayPlugin).Assembly;
        Type[] types;
        try
        {
            types = assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException e)
        {
            // Where WPF is missing, the window classes do not load.
            types = e.Types;
        }

        var builder = new ContainerBuilder();
        builder.RegisterInstance(operations);
        builder.RegisterInstance(Resto.Front.Api.PluginContext.Notifications);
        builder.RegisterInstance(operations.GetCredentials());
        builder.RegisterInstance<ILogger>(new LoggerConfiguration().WriteTo.File(Path.Combine(Path.GetDirectoryName(assembly.Location), "NewPay.log")).CreateLogger());
        builder.RegisterTypes(typeof(PurchaseService), typeof(ViewService), typeof(DiagnosticService), typeof(DialogService), typeof(NewPayClient)).AsImplementedInterfaces().AsSelf().SingleInstance();
        builder.RegisterGeneric(typeof(BaseConfigurationService<>)).SingleInstance();
        // After a partial load, e.Types holds null for each type that failed, hence the null-safe
        // check.
        builder.RegisterTypes(types.Where(type => type?.IsDefined(typeof(PrecreationAttribute)) == true).ToArray()).AsSelf().SingleInstance().AutoActivate();
        var container = PluginContext.Container = builder.Build();
        container.Disposer.AddInstanceForDisposal(operations.RegisterPaymentSystem(container.Resolve<NewPayPaymentProcessor>()));
    }

    public void Dispose() => PluginContext.Container.Dispose();
}
