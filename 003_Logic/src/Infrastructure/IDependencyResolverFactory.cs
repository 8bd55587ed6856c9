/*
 * Creates an IDependencyResolver, so building the container stays separate from using it.
 */
namespace Logic.Infrastructure
{
    public interface IDependencyResolverFactory
    {
        IDependencyResolver CreateInstance();
    }
}
