// Stand-in for the AWS SDK's Amazon.S3 client (Unity flavour): PostObjectAsync stores the object in a local folder standing for the bucket and calls back with the outcome.
using System;
using System.IO;
using System.Net;
using Amazon.Runtime;
using Amazon.S3.Model;
using UnityEngine;

namespace Amazon.S3
{
    public interface IAmazonS3
    {
        void PostObjectAsync(PostObjectRequest a_request, AmazonServiceCallback<PostObjectRequest, PostObjectResponse> a_callback);
    }

    public class AmazonS3Client : IAmazonS3
    {
        private const string k_rootVariable = "FENTERA_S3_ROOT";

        private readonly AWSCredentials m_credentials;

        /// <summary>
        /// The region argument is ignored here, whereas the SDK's client sends its requests to that
        /// region's endpoint.
        /// </summary>
        public AmazonS3Client(AWSCredentials a_credentials, RegionEndpoint a_region)
        {
            m_credentials = a_credentials;
        }

        /// <summary>
        /// Stores the object as a file under a local folder named by FENTERA_S3_ROOT, or else
        /// persistentDataPath/S3, instead of posting it to the S3 service; the credentials are only
        /// checked for null.
        /// </summary>
        public void PostObjectAsync(PostObjectRequest a_request, AmazonServiceCallback<PostObjectRequest, PostObjectResponse> a_callback)
        {
            PostObjectResponse response = null;
            Exception error = null;
            try
            {
                response = StoreObject(a_request);
            }
            catch (Exception ex)
            {
                error = ex;
            }
            finally
            {
                if (a_request != null && a_request.InputStream != null)
                {
                    a_request.InputStream.Dispose();
                }
            }

            var result = new AmazonServiceResult<PostObjectRequest, PostObjectResponse>(a_request, response, error);
            UnityInitializer.EnqueueCallback(() =>
            {
                if (a_callback != null)
                {
                    a_callback(result);
                }
            });
        }

        private PostObjectResponse StoreObject(PostObjectRequest a_request)
        {
            if (a_request == null)
            {
                throw new ArgumentNullException("a_request");
            }
            if (m_credentials == null)
            {
                throw new InvalidOperationException("No credentials");
            }
            if (string.IsNullOrEmpty(a_request.Bucket) || string.IsNullOrEmpty(a_request.Key))
            {
                throw new ArgumentException("Bucket and Key must be set");
            }
            if (a_request.InputStream == null)
            {
                throw new ArgumentException("InputStream must be set");
            }

            string bucketPath = Path.GetFullPath(Path.Combine(GetRootPath(), a_request.Bucket));
            string objectPath = Path.GetFullPath(Path.Combine(bucketPath, a_request.Key));
            if (!objectPath.StartsWith(bucketPath + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            {
                throw new ArgumentException("Key leaves the bucket: " + a_request.Key);
            }

            Directory.CreateDirectory(Path.GetDirectoryName(objectPath));
            using (var output = new FileStream(objectPath, FileMode.Create, FileAccess.Write))
            {
                a_request.InputStream.CopyTo(output);
            }
            return new PostObjectResponse { HttpStatusCode = HttpStatusCode.NoContent };
        }

        private static string GetRootPath()
        {
            string root = Environment.GetEnvironmentVariable(k_rootVariable);
            if (string.IsNullOrEmpty(root))
            {
                root = Path.Combine(Application.persistentDataPath, "S3");
            }
            return root;
        }
    }
}
