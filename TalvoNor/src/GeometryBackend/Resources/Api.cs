/*
 * Thin resource clients that turn each call into a relative URL, plus an optional request body,
 * and hand it to a shared GeometryBackendBaseApi. They return that call's task unawaited, so
 * response handling lives in the base class. Every class receives the base API through an internal
 * constructor, so instances are built inside this assembly, and the session and system clients are
 * themselves internal. Ids and other arguments are placed into the path or query by string
 * interpolation. The only local logic is that QueryComputations builds a query string and that the
 * Output convenience overloads turn parameter and output objects into request dictionaries before
 * forwarding to their DTO overloads.
 */
using Newtonsoft.Json.Linq;
using ElviDex.SDK.Client;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using ElviDex.SDK.GeometryBackend.Resources.Interfaces;
using ElviDex.SDK.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources
{
	/// <summary>
	/// Implements the IGeometryBackendModelApi by specifying all specific URLs and forwarding the remaining logic to the 
	/// base API class.
	/// </summary>
	public class GeometryBackendModelApi : IGeometryBackendModelApi
	{

		/// <summary>
		/// Shared client that performs the HTTP work. It is assigned only in the constructor, so
		/// all calls on this instance go through the same base API.
		/// </summary>
		private GeometryBackendBaseApi api;

		// use primary constructor and inject the selected base API instance
		internal GeometryBackendModelApi(GeometryBackendBaseApi api)
		{
			this.api = api;
		}

		public Task<GeometryBackendResultDto> Get(string modelId)
		{
			return api.Get<GeometryBackendResultDto>($"model/{modelId}");
		}

		public Task<GeometryBackendResultDto> Create(RequestModelDto body)
		{
			return api.Post<GeometryBackendResultDto, RequestModelDto>($"model", null, body);
		}

		public Task<GeometryBackendResultDto> Patch(string modelId, RequestModelDto body)
		{
			return api.Put<GeometryBackendResultDto, RequestModelDto>($"model/{modelId}", null, body);
		}

		public Task<GeometryBackendResultDto> Delete(string modelId)
		{
			return api.Delete<GeometryBackendResultDto>($"model/{modelId}");
		}

		public Task<GeometryBackendResultDto> GetConfig(string modelId)
		{
			return api.Get<GeometryBackendResultDto>($"model/{modelId}/config");
		}

		/// <summary>
		/// T is only constrained to be a class, so whatever object is passed becomes the body
		/// posted to model/{modelId}/config, and UpdateConfig sends the same kind of object through
		/// Patch.
		/// </summary>
		public Task<GeometryBackendResultDto> CreateConfig<T>(string modelId, T data) where T : class
		{
			return api.Post<GeometryBackendResultDto, T>($"model/{modelId}/config", null, data);
		}

		public Task<GeometryBackendResultDto> UpdateConfig<T>(string modelId, T data) where T : class
		{
			return api.Patch<GeometryBackendResultDto, T>($"model/{modelId}/config", null, data);
		}

		/// <summary>
		/// Returns a Stream from GetStream instead of a GeometryBackendResultDto, for the
		/// downloaded file content.
		/// </summary>
		public Task<Stream> GetFile(string modelId)
		{
			return api.GetStream($"model/{modelId}/file/download");
		}

		public Task<GeometryBackendResultDto> SetDefaultParams(string modelId, RequestCustomizationDto body)
		{
			return api.Patch<GeometryBackendResultDto, RequestCustomizationDto>($"model/{modelId}/parameter/defval", null, body);
		}

		public Task<GeometryBackendResultDto> UpdateParameterDefinitions(string modelId, RequestParameterDefinitionDto body)
		{
			return api.Patch<GeometryBackendResultDto, RequestParameterDefinitionDto>($"model/{modelId}/parameter", null, body);
		}

		/// <summary>
		/// Each optional argument left null is omitted from the query, and each one given adds a
		/// key=value&amp; pair. strictLimit is lower-cased, and the three enums are written as the
		/// string GetEnumMemberValue returns.
		/// </summary>
		public Task<GeometryBackendResultDto> QueryComputations(string modelId,
			string timestampFrom = null,
			string timestampTo = null,
			int? limit = null,
			bool? strictLimit = null,
			RequestModelComputationQueryOrder? order = null,
			RequestModelComputationQueryStatus? status = null,
			RequestModelComputationQueryType? type = null,
			string offset = null
		)
		{

			// The builder starts with ?, so the Remove after the appends always has a character to
			// drop.
			StringBuilder queryBuilder = new StringBuilder("?");

			if (timestampFrom != null)
			{
				queryBuilder.Append("timestamp_from=" + timestampFrom + "&");
			}
			if (timestampTo != null)
			{
				queryBuilder.Append("timestamp_to=" + timestampTo + "&");
			}
			if (limit != null)
			{
				queryBuilder.Append($"limit={limit.Value}&");
			}
			if (strictLimit != null)
			{
				// bool.ToString gives True or False, so ToLower turns it into the lower-case true
				// or false.
				queryBuilder.Append("strict_limit=" + strictLimit.Value.ToString().ToLower() + "&");
			}
			if (order != null)
			{
				queryBuilder.Append("order=" + order.Value.GetEnumMemberValue() + "&");
			}
			if (status != null)
			{
				queryBuilder.Append("status=" + status.Value.GetEnumMemberValue() + "&");
			}
			if (type != null)
			{
				queryBuilder.Append("type=" + type.Value.GetEnumMemberValue() + "&");
			}
			if (offset != null)
			{
				queryBuilder.Append("offset=" + offset + "&");
			}
			// removes last & 
			queryBuilder.Remove(queryBuilder.Length - 1, 1);
			// The Remove has just dropped the last character. For limit 10 and strictLimit true,
			// the builder went from ?limit=10&strict_limit=true& to ?limit=10&strict_limit=true.
			// With all arguments null, the lone ? itself was removed, which leaves an empty
			// string, so the request path is just model/{modelId}/computations.
			string queryString = queryBuilder.ToString();

			return api.Get<GeometryBackendResultDto>($"model/{modelId}/computations{queryString}");
		}

		/// <summary>
		/// The three cleanup calls differ only in the path segment export, output or texture. Each
		/// sends untilLastSeen in the query and uses the Post overload that takes only a URL, with
		/// no body.
		/// </summary>
		public Task<GeometryBackendResultDto> EnqueueCleanupExports(string modelId, string untilLastSeen)
		{
			return api.Post<GeometryBackendResultDto>($"model/{modelId}/cleanup/export?untilLastSeen={untilLastSeen}");
		}

		public Task<GeometryBackendResultDto> EnqueueCleanupOutputs(string modelId, string untilLastSeen)
		{
			return api.Post<GeometryBackendResultDto>($"model/{modelId}/cleanup/output?untilLastSeen={untilLastSeen}");
		}

		public Task<GeometryBackendResultDto> EnqueueCleanupTextures(string modelId, string untilLastSeen)
		{
			return api.Post<GeometryBackendResultDto>($"model/{modelId}/cleanup/texture?untilLastSeen={untilLastSeen}");
		}

		public Task<GeometryBackendResultDto> GetCleanupStatus(string modelId)
		{
			return api.Get<GeometryBackendResultDto>($"model/{modelId}/cleanup/status");
		}
	}

	/// <summary>
	/// Implements the IGeometryBackendOutputApi by specifying all specific URLs and forwarding the remaining logic to the 
	/// base API class.
	/// </summary>
	public class GeometryBackendOutputApi : IGeometryBackendOutputApi
	{

		private GeometryBackendBaseApi api;

		// use primary constructor and inject the selected base API instance
		internal GeometryBackendOutputApi(GeometryBackendBaseApi api)
		{
			this.api = api;
		}

		/// <summary>
		/// Sends the customization with Put to the session's output path, and the tuple overload
		/// below ends up here too.
		/// </summary>
		public Task<GeometryBackendResultDto> Customize(string sessionId, RequestCustomizationDto data)
		{
			return api.Put<GeometryBackendResultDto, RequestCustomizationDto>($"session/{sessionId}/output", null, data);
		}

		/// <summary>
		/// Each pair is added under the parameter's Id, so two tuples with the same parameter
		/// throw instead of letting the later value win.
		/// </summary>
		public Task<GeometryBackendResultDto> Customize(string sessionId, params Tuple<GeometryBackendParameterDto, String>[] parametersToCustomize)
		{
			RequestCustomizationDto customizationDto = new RequestCustomizationDto();
			// All pairs are collected into one request object, so the server gets a single
			// request. A null tuple or null parameter makes this loop throw NullReferenceException
			// before anything is sent.
			foreach (var x in parametersToCustomize)
				customizationDto.Add(x.Item1.Id, x.Item2);

			return this.Customize(sessionId, customizationDto);
		}

		public Task<GeometryBackendResultDto> GetCache(string sessionId, RequestCacheDto data)
		{
			return api.Put<GeometryBackendResultDto, RequestCacheDto>($"session/{sessionId}/output/cache", null, data);
		}

		public Task<GeometryBackendResultDto> UpdateDefinitions(string modelId,
			RequestOutputDefinitionDto dto)
		{
			return api.Patch<GeometryBackendResultDto, RequestOutputDefinitionDto>($"model/{modelId}/output", null, dto);
		}

		/// <summary>
		/// Only display name, order, hidden flag and tooltip are copied from each output
		/// definition, so other fields are not sent. Duplicate output Ids make Add throw.
		/// </summary>
		public Task<GeometryBackendResultDto> UpdateDefinitions(string modelId, params GeometryBackendOutputDefinitionDto[] changedOutputs)
		{
			RequestOutputDefinitionDto dtoContent = new RequestOutputDefinitionDto();
			// Each changed output becomes one part keyed by its Id, and all parts go out in the
			// single PATCH made by the DTO overload.
			foreach (var x in changedOutputs)
				dtoContent.Add(x.Id,
				new RequestOutputDefinitionPartDto()
				{
					DisplayName = x.DisplayName,
					Order = x.Order == null ? null : x.Order,
					Hidden = x.Hidden,
					Tooltip = x.Tooltip,
				});

			return this.UpdateDefinitions(modelId, dtoContent);
		}
	}



	/// <summary>
	/// Implements the IGeometryBackendSdtfApi by specifying all specific URLs and forwarding the remaining logic to the 
	/// base API class.
	/// </summary>
	public class GeometryBackendSdtfApi : IGeometryBackendSdtfApi
	{
		/// <summary>
		/// Base client set by the constructor. Every sdtf call in this class is scoped by the
		/// session id in its path.
		/// </summary>
		private GeometryBackendBaseApi api;

		internal GeometryBackendSdtfApi(GeometryBackendBaseApi api)
		{
			this.api = api;
		}

		public Task<GeometryBackendResultDto> List(string sessionId, string @namespace)
		{
			return api.Get<GeometryBackendResultDto>($"session/{sessionId}/sdtf/{@namespace}/list");
		}

		public Task<Stream> Get(string sessionId, string sdtfId)
		{
			return api.GetStream($"session/{sessionId}/sdtf/{sdtfId}");
		}

		public Task<GeometryBackendResultDto> Delete(string sessionId, string sdtfId)
		{
			return api.Delete<GeometryBackendResultDto>($"session/{sessionId}/sdtf/{sdtfId}");
		}

		/// <summary>
		/// ToList copies the sequence into a List that is passed as the body. A null body makes
		/// ToList throw ArgumentNullException before any request is made.
		/// </summary>
		public Task<GeometryBackendResultDto> RequestUpload(string sessionId, IEnumerable<RequestSdtfUploadPartDto> body)
		{
			return api.Post<GeometryBackendResultDto, List<RequestSdtfUploadPartDto>>($"session/{sessionId}/sdtf/upload", null, body.ToList());
		}
	}

	internal class GeometryBackendSessionApi : IGeometryBackendSessionApi
	{

		private GeometryBackendBaseApi api;

		// use primary constructor and inject the selected base API instance
		internal GeometryBackendSessionApi(GeometryBackendBaseApi api)
		{
			this.api = api;
		}

		/// <summary>
		/// Posts to the model's ticket path, while DecryptTicket and Init put the ticket value
		/// itself into a ticket/ path.
		/// </summary>
		public Task<GeometryBackendResultDto> Ticket(string modelId, RequestTicketDto body)
		{
			return api.Post<GeometryBackendResultDto, RequestTicketDto>($"model/{modelId}/ticket", null, body);
		}

		public Task<GeometryBackendResultDto> DecryptTicket(string ticket)
		{
			return api.Get<GeometryBackendResultDto>($"ticket/{ticket}");
		}

		public Task<GeometryBackendResultDto> Init(string ticketId, RequestCustomizationDto body)
		{
			return api.Post<GeometryBackendResultDto, RequestCustomizationDto>($"ticket/{ticketId}", null, body);
		}

		/// <summary>
		/// Both Init overloads post to the same ticket/{ticketId} URL, and the body's type,
		/// customization or export, is the only difference and picks the overload.
		/// </summary>
		public Task<GeometryBackendResultDto> Init(string ticketId, RequestExportDto body)
		{
			return api.Post<GeometryBackendResultDto, RequestExportDto>($"ticket/{ticketId}", null, body);
		}

		public Task<GeometryBackendResultDto> Default(string sessionId)
		{
			return api.Get<GeometryBackendResultDto>($"session/{sessionId}/default");
		}

		/// <summary>
		/// Uses the body-less Post overload on the session's close path.
		/// </summary>
		public Task<GeometryBackendResultDto> Close(string sessionId)
		{
			return api.Post<GeometryBackendResultDto>($"session/{sessionId}/close");
		}
	}

	internal class GeometryBackendSystemApi : IGeometryBackendSystemApi
	{
		private GeometryBackendBaseApi api;

		// use primary constructor and inject the selected base API instance
		internal GeometryBackendSystemApi(GeometryBackendBaseApi api)
		{
			this.api = api;
		}

		public Task<GeometryBackendResultDto> Log(string sessionId, RequestLogMessageDto body)
		{
			return api.Post<GeometryBackendResultDto, RequestLogMessageDto>($"session/{sessionId}/log/message", null, body);
		}

		/// <summary>
		/// Deletes under system/model/, which is a different path from
		/// GeometryBackendModelApi.Delete, which deletes under model/.
		/// </summary>
		public Task<GeometryBackendResultDto> PruneModel(string modelId)
		{
			return api.Delete<GeometryBackendResultDto>($"system/model/{modelId}");
		}

		public Task<GeometryBackendResultDto> AuthGroup(RequestAuthorizationGroupDto body)
		{
			return api.Post<GeometryBackendResultDto, RequestAuthorizationGroupDto>($"auth_group", null, body);
		}

		/// <summary>
		/// Takes no arguments and reads system/minions/info with a GET.
		/// </summary>
		public Task<GeometryBackendResultDto> GetMinionInfo()
		{
			return api.Get<GeometryBackendResultDto>($"system/minions/info");
		}
	}
}
