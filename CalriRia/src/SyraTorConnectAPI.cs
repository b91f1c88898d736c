/*
 * Builds one context from the user name and password. For each operation, it wraps the arguments
 * in a request body and sends it through a new Request, either awaited or blocking. The body
 * constructors validate their input before anything is sent, so invalid ids or dates throw
 * ArgumentException without any network call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalriRia.Context;
using CalriRia.Requests;
using CalriRia.Requests.Objects;
using CalriRia.Requests.Responses;

namespace CalriRia
{
    public class SyraTorConnectAPI
    {
        private IContext context = null;

        public SyraTorConnectAPI(string userName, string password)
        {
            // The user name and password are joined as "user:password" and Base64-encoded once
            // here, then reused by every call.
            context = new DefaultContext(userName, password);
        }

        public async Task<CreateCallRequestResponse> CreateCallAsync(List<string> clientIds)
        {
            Request request = new Request();
            return await request.SendRequestAsync<CreateCallRequestResponse>(context, new CreateCallRequestBody(clientIds));
        }

        public CreateCallRequestResponse CreateCall(List<string> clientIds)
        {
            Request request = new Request();
            // Blocks until the call is done; failures surface as the inner exception rather than
            // an AggregateException.
            return request.SendRequestSync<CreateCallRequestResponse>(context, new CreateCallRequestBody(clientIds));
        }

        public async Task<CreatePlannedCallRequestResponse> CreatePlannedCallAsync(List<string> clientIds, DateTime plannedTime)
        {
            Request request = new Request();
            return await request.SendRequestAsync<CreatePlannedCallRequestResponse>(context, new CreatePlannedCallRequestBody(clientIds, plannedTime));
        }

        public CreatePlannedCallRequestResponse CreatePlannedCall(List<string> clientIds, DateTime plannedTime)
        {
            Request request = new Request();
            // Throws ArgumentException before sending if plannedTime is not in the future.
            return request.SendRequestSync<CreatePlannedCallRequestResponse>(context, new CreatePlannedCallRequestBody(clientIds, plannedTime));
        }

        public async Task<GetUserRequestResponse> GetUserAsync()
        {
            Request request = new Request();
            // Sends a GET, because the user body serializes to an empty string.
            return await request.SendRequestAsync<GetUserRequestResponse>(context, new GetUserRequestBody());
        }

        public GetUserRequestResponse GetUser()
        {
            Request request = new Request();
            return request.SendRequestSync<GetUserRequestResponse>(context, new GetUserRequestBody());
        }
    }
}
