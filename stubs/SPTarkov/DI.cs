// Stand-in for the game's server: how it finds, registers and starts the classes of a mod.
namespace SPTarkov.DI.Annotations
{
    public enum InjectionType
    {
        Singleton,
        Scoped,
        Transient
    }

    /// <summary>Marks a class that the server registers, as itself and as each interface it implements.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class InjectableAttribute(InjectionType injectionType = InjectionType.Scoped) : Attribute
    {
        public InjectionType InjectionType { get; } = injectionType;
    }
}

namespace SPTarkov.Server.Core.DI
{
    /// <summary>Called once by the server at start, before its web app is built.</summary>
    public interface IOnLoad
    {
        Task OnLoad();
    }
}
