/*
 * Fetches four lookup lists through the API manager: work areas, terminologies, invoicing accounts
 * and services. Each method projects the entries to CynevexItem id and name pairs and wraps the
 * array in an OkResponse. Any failure is logged with a list-specific message and rethrown.
 */
using System;
using System.Linq;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Services.Response;

namespace AldaLio.Connectors.Core.Services.CynevexItems
{
	/// <summary>
	/// Id and name pair sent to the client for selection lists such as those chosen at checkout.
	/// </summary>
	public class CynevexItem
	{
		public int CynevexId { get; }
		public string Name { get; }

		public CynevexItem(int cynevexId, string name)
		{
			CynevexId = cynevexId;
			Name = name;
		}
	}

	public class CynevexItemsService
	{
        private readonly IApiManager apiManager;

        public CynevexItemsService(IApiManager apiManager)
		{
            this.apiManager = apiManager;
		}

		public IResponse GetWorkAreas()
		{
            try
            {
                // ToArray runs the query inside the try block, so errors raised while enumerating
                // the API result are logged here too.
                return new OkResponse(
                    apiManager.GetAldaLioWorkareas()
                        .Select(i => new CynevexItem(i.Id, i.Name))
                        .ToArray());
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error while getting work areas.", ex);
                throw;
            }
        }

		public IResponse GetTerminologies()
		{
            try
            {
                // Same projection as for work areas; only the source list and the log message
                // differ.
                return new OkResponse(
                    apiManager.GetAldaLioTerminologies()
                        .Select(i => new CynevexItem(i.Id, i.Name))
                        .ToArray());
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error while getting terminologies.", ex);
                throw;
            }
        }

		public IResponse GetInvoicingAccounts()
		{
            try
            {
                // Invoicing account ids here correspond to the InvoicingAccountId the checkout
                // request later sends.
                return new OkResponse(
                    apiManager.GetAldaLioInvoicingAccounts()
                        .Select(i => new CynevexItem(i.Id, i.Name))
                        .ToArray());
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error while getting invoicing accounts.", ex);
                throw;
            }
        }

		public IResponse GetServices()
		{
            try
            {
                // Services are projected the same way; an empty source list gives an empty array
                // rather than null.
                return new OkResponse(
                    apiManager.GetAldaLioServices()
                        .Select(i => new CynevexItem(i.Id, i.Name))
                        .ToArray());
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error while getting services.", ex);
                throw;
            }
        }
	}
}
