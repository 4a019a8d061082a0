/*
 * Lists nine named signal values; SECURE is zero, so unset fields hold it.
 */
namespace DalvaVel
{
    public enum SIGNAL
    {
        SECURE,
        UNSECURE,
        NAV_ERR,
        NAV_CMP,
        GEN_ERR,
        RESET,
        BUSY,
        INTERRUPTED,
        POPUP_BLOCKED,
    }
}
