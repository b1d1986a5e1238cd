/*
 * Declares a module contract to shut down, suspend, resume, arm or disarm a service and fetch band
 * handles.
 */
namespace Miberio
{
    public interface IBuddyBand2Module
    {
        void Shutdown();
        void SuspendService();
        void ResumeService();
        void ArmService();
        void DisarmService();
        SelviTro.IBuddyBand2 getBuddyBand2();

        SelviTro.IBuddyBand2 getPuffClicker(int slot);

        void UserChanged();
    }
}
