/*
 * Closed set of three result states; the private constructor means no others can be made.
 */
namespace IXVEVO.SSF.WebService.Models
{
    public sealed class Status
    {
        private readonly string _name;

        private Status(string name)
        {
            _name = name;
        }

        public static readonly Status Success = new Status("Success");
        public static readonly Status Error = new Status("Error");
        public static readonly Status Fail = new Status("Fail");

        public override string ToString()
        {
            // Lowercased for output, so Success gives "success".
            return _name.ToLower();
        }
    }
}
