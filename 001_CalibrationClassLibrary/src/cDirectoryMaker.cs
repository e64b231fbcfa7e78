/*
 * Defines an internal class holding only an empty parameterless constructor.
 */
namespace CalibrationClassLibrary
{
    class cDirectoryMaker
    {
        internal cDirectoryMaker()
        {

        }
    }
}
