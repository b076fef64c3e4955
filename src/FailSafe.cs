/*
 * Holds a fixed informational text in one public static string field.
 */
namespace Divided
{
    class FailSafe
    {
        public static string Info = "This game was created by Jordan P. Miller (http://www.jordan-miller.example)\n"
            + "Scripting based on the Blitzbasic 'Midnight_Fever'\n\n"
            + "This is Prototype 1";
    }
}
