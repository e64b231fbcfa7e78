/*
 * Defines a public class holding only an empty public constructor.
 */
namespace CalibrationClassLibrary
{
    public class cExtension
    {
        public cExtension ()
        {

        }
    }
}
