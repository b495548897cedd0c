/*
 * Declares an empty class, Bitmap, with no members or behaviour.
 */
namespace DeviceUI
{
    public class Bitmap
    {
    }
}
