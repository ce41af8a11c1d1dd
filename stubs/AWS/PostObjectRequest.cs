// Stand-in for the AWS SDK's Amazon.S3.Model.PostObjectRequest and PostObjectResponse: request fields kept as plain state.
using System.IO;
using System.Net;

namespace Amazon.S3.Model
{
    public class PostObjectRequest
    {
        public string Bucket { get; set; }
        public string Key { get; set; }
        public Stream InputStream { get; set; }
        public S3CannedACL CannedACL { get; set; }
        public RegionEndpoint Region { get; set; }
    }

    public class PostObjectResponse
    {
        public HttpStatusCode HttpStatusCode { get; set; }
    }
}
