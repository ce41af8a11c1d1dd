// Stand-in for the AWS SDK's Amazon.RegionEndpoint: a named region kept as plain state.
namespace Amazon
{
    public class RegionEndpoint
    {
        public static readonly RegionEndpoint USWest2 = new RegionEndpoint("us-west-2", "US West (Oregon)");

        private RegionEndpoint(string a_systemName, string a_displayName)
        {
            SystemName = a_systemName;
            DisplayName = a_displayName;
        }

        public string SystemName { get; private set; }
        public string DisplayName { get; private set; }

        public override string ToString()
        {
            return SystemName;
        }
    }
}
