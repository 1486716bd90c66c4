using Autofac;

namespace Melvevan.WS.Service
{
    /// <summary>
    /// The one container of the library, built on first use.
    /// </summary>
    public static class ContainerManager
    {
        private static readonly IContainer container = Build();

        public static IContainer GetContainer()
        {
            return container;
        }

        private static IContainer Build()
        {
            ContainerBuilder builder = new ContainerBuilder();
            builder.RegisterType<CornerConfig>().As<ICornerConfig>().SingleInstance();
            return builder.Build();
        }
    }
}
