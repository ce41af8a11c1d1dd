// Stand-in for the AWS SDK's Amazon.S3.S3CannedACL: a named access policy.
namespace Amazon.S3
{
    public class S3CannedACL
    {
        public static readonly S3CannedACL Private = new S3CannedACL("private");

        public S3CannedACL(string a_value)
        {
            Value = a_value;
        }

        public string Value { get; private set; }

        public override string ToString()
        {
            return Value;
        }
    }
}
