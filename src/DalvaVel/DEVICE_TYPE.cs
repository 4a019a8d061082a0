/*
 * Defines two device kinds; DEV_NULL comes first, so it is the zero default.
 */
namespace DalvaVel
{
    public enum DEVICE_TYPE
    {
        DEV_NULL,
        BZR_IE
    }
}
