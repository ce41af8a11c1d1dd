// Stand-in for the AWS SDK's Amazon.Runtime service-call result and callback delegate of the Unity flavour.
using System;

namespace Amazon.Runtime
{
    public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> a_responseObject);

    public class AmazonServiceResult<TRequest, TResponse>
    {
        public AmazonServiceResult(TRequest a_request, TResponse a_response, Exception a_exception)
        {
            Request = a_request;
            Response = a_response;
            Exception = a_exception;
        }

        public TRequest Request { get; private set; }
        public TResponse Response { get; private set; }
        public Exception Exception { get; private set; }
    }
}
