// Stand-in for the AWS SDK's Amazon.Runtime.AWSCredentials and BasicAWSCredentials: an access key pair kept as plain state.
namespace Amazon.Runtime
{
    public abstract class AWSCredentials
    {
    }

    public class BasicAWSCredentials : AWSCredentials
    {
        public BasicAWSCredentials(string a_accessKey, string a_secretKey)
        {
            AccessKey = a_accessKey;
            SecretKey = a_secretKey;
        }

        internal string AccessKey { get; private set; }
        internal string SecretKey { get; private set; }
    }
}
