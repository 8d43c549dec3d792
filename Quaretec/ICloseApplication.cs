/*
 * Declares a platform hook for closing the running application.
 */
namespace Quaretec
{
    public interface ICloseApplication
    {
        void closeApplication();
    }
}
