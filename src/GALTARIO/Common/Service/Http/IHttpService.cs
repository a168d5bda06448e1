/*
 * Minimum HTTP contract: send a GET or POST with string fields and report the outcome through
 * success or fail callbacks.
 */
using System.Collections.Generic;

namespace GALTARIO.Common.Service.Http
{
	public interface IHttpService : IService
	{
		void Get(string uri, Dictionary<string, string> data, SuccessCallback success, ErrorCallback fail);
		void Post(string uri, Dictionary<string, string> data, SuccessCallback success, ErrorCallback fail);
	}
}
