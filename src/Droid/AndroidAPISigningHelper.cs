/*
 * Builds canonical strings from request data and signs them with HMAC-SHA1 to form an NXS
 * Authorization header. Authenticate copies a RestSharp request's string header and query values
 * into collections, passes them to the collection overload of GenerateStringToSign, signs the
 * result with the session secret key and adds the header. The Uri overloads take a separate path:
 * they build a GET string from the query alone and sign it. Both strings run method, MD5, content
 * type and expiry lines, then the path, with lowercased nxs-prefixed names sorted ordinally. ToInt
 * and StringValues supply epoch seconds and shared names.
 */
using System;
using System.Net;
using System.Xml;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Collections;
using RestSharp;
using System.Collections.Specialized;
using System.Linq;


namespace RalreLor.Droid
{
	public static class AndroidAPISigningHelper
	{
		/// <summary>
		/// Reference point for ToInt; marked UTC so the seconds count is not shifted by a local
		/// offset.
		/// </summary>
		public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Layout is method, MD5, content type and expiry lines, then sorted x-nxs headers, the
		/// path, and sorted nxs query pairs. For example, GET with Content-Type text/xml,
		/// x-nxs-date 123, x-nxs-action foo and Url /a?b yields
		/// "GET\n\ntext/xml\n123\nx-nxs-action:foo\n/a". Missing values still emit their newline,
		/// so line positions stay fixed.
		/// </summary>
		public static string GenerateStringToSign (string HttpMethod, string Url, NameValueCollection HttpHeaders, NameValueCollection HttpParams, ref IDictionary ParsedData)
		{
			var CanonicalizedString = new StringBuilder ();

			CanonicalizedString.Append (HttpMethod);
			CanonicalizedString.Append ("\n");

			if (!string.IsNullOrEmpty (HttpHeaders ["Content-MD5"]))
				CanonicalizedString.Append (HttpHeaders ["Content-MD5"]);
			CanonicalizedString.Append ("\n");

			if (!string.IsNullOrEmpty (HttpHeaders ["Content-Type"]))
				CanonicalizedString.Append (HttpHeaders ["Content-Type"]);
			CanonicalizedString.Append ("\n");

			var Expires = string.Empty;

			// An Expires query value wins over any date header; x-nxs-date is then dropped so it
			// cannot also appear among the canonical headers.
			if (!string.IsNullOrEmpty (HttpParams ["Expires"]))
			{
				Expires = HttpParams ["Expires"];
				HttpHeaders.Remove ("x-nxs-date");
			}
			else
			{
				// x-nxs-date takes precedence over date: the loop stops as soon as it meets
				// x-nxs-date, while a date seen earlier is overwritten. Removing while enumerating
				// is harmless because AllKeys returns a copy and the loop breaks straight after.
				foreach (var Header in HttpHeaders.AllKeys)
				{
					if (Header.ToLower () == "x-nxs-date")
					{
						Expires = HttpHeaders [Header];
						HttpHeaders.Remove ("x-nxs-date");
						break;
					}

					if (Header.ToLower () == "date")
						Expires = HttpHeaders [Header];
				}
					
			}

			CanonicalizedString.Append (Expires);
			CanonicalizedString.Append ("\n");

			var CanonicalizedHeaders = new List<string> (HttpHeaders.Count);
			foreach (var Header in HttpHeaders.AllKeys)
			{
				var LoweredHeader = Header.ToLower ();
				// Header names are lowercased before the prefix test, so X-NXS-Action matches. The
				// lookup on the next lines still finds the value because NameValueCollection keys
				// are case-insensitive by default.
				if (LoweredHeader.StartsWith ("x-nxs"))
					CanonicalizedHeaders.Add (LoweredHeader);
			}

			CanonicalizedHeaders.Sort (StringComparer.Ordinal);
			foreach (var Header in CanonicalizedHeaders)
				CanonicalizedString.Append (Header + ":" + HttpHeaders [Header] + "\n");

			// Only the path part of the resource is signed; the query is added below from
			// HttpParams instead.
			CanonicalizedString.Append (Url.Split ('?') [0]);

			var CanonicalizedParams = new List<string> ();

			foreach (var Param in HttpParams.AllKeys)
			{
				if (string.IsNullOrEmpty (Param))
					continue;

				var LoweredParam = Param.ToLower ();

				// NXSAccessKeyId is left out, as it travels beside the signature rather than
				// inside it. Matching parameters are also recorded in ParsedData under their
				// original casing.
				if (LoweredParam.StartsWith ("nxs") && LoweredParam != "NXSAccessKeyId".ToLower ())
				{
					CanonicalizedParams.Add (LoweredParam);
					ParsedData [Param] = HttpParams [Param];
				}
			}
				
			if (CanonicalizedParams.Count > 0)
			{
				CanonicalizedParams.Sort (StringComparer.Ordinal);
				// A parameter added more than once gives one key=value pair per value, each value
				// URI-escaped.
				var ParamStrings = CanonicalizedParams.SelectMany (key => HttpParams.GetValues (key),
					(key, value) => string.Format ("{0}={1}", key, Uri.EscapeUriString (value))).ToArray ();
				
				CanonicalizedString.Append ("?");
				CanonicalizedString.Append (string.Join ("&", ParamStrings));
			}

			return CanonicalizedString.ToString ();
		}

		public static string GenerateSignature (Uri request, string privateKey, string contentType = null)
		{
			// Signs the output of the Uri overload below, not the collection-based one used by
			// Authenticate.
			var stringToSign = GenerateStringToSign (request, contentType);
			return GenerateSignature (stringToSign, privateKey);
		}

		/// <summary>
		/// Method is fixed to GET and the MD5 line is always empty. The query is parsed into a
		/// NameValueCollection, so values are taken as decoded.
		/// </summary>
		public static string GenerateStringToSign (Uri request, string contentType = null)
		{
			string prefixSeparator = "?";
			var CanonicalizedString = new StringBuilder ();
			//first element of url is "?" and subsequent are "&"

			var QueryString = System.Web.HttpUtility.ParseQueryString (request.Query);
			var CanonicalizedParams = new List<string> ();
			

			CanonicalizedString.Append ("GET\n");
			CanonicalizedString.Append ("\n");

			if (contentType != null)
				CanonicalizedString.Append (contentType);
			CanonicalizedString.Append ("\n");

			CanonicalizedString.Append (QueryString ["Expires"]);
			CanonicalizedString.Append ("\n");

			CanonicalizedString.Append (request.AbsolutePath);

			foreach (var Param in QueryString.AllKeys)
			{
				var LoweredParam = Param.ToLower ();
				// AccessKeyId, Expires and Signature are skipped because they carry the signature
				// itself or already sit on the expiry line.
				if (LoweredParam == StringValues.RequestParameters.AccessKeyId.ToLower () ||
					LoweredParam == StringValues.RequestParameters.Expires.ToLower () ||
					LoweredParam == StringValues.RequestParameters.Signature.ToLower ())
					continue;
				else if (LoweredParam.StartsWith (StringValues.tla))
					CanonicalizedParams.Add (LoweredParam);
			}

			CanonicalizedParams.Sort (StringComparer.Ordinal);

			// prefixSeparator switches from ? to & after the first pair, so a query with nxsa=1
			// and nxsb=2 becomes ?nxsa=1&nxsb=2.
			foreach (var Param in CanonicalizedParams)
			{
				CanonicalizedString.Append (prefixSeparator);
				CanonicalizedString.Append (Param);
				CanonicalizedString.Append ("=");   
				CanonicalizedString.Append (QueryString [Param]);

				if (prefixSeparator == "?")
					prefixSeparator = "&";
			}

			return CanonicalizedString.ToString ();
		}

		/// <summary>
		/// The UTF-8 secret is the HMAC key; the 20-byte SHA-1 digest becomes a 28-character Base64
		/// string.
		/// </summary>
		public static string GenerateSignature (string stringToSign, string privateKey)
		{
			var algorithm = new HMACSHA1 ();
			algorithm.Key = Encoding.UTF8.GetBytes (privateKey);
			return Convert.ToBase64String (algorithm.ComputeHash (Encoding.UTF8.GetBytes (stringToSign)));
		}

		// authorization header construction
		// runs through all parameters and headers
		// extracts those which are part of the signing chain
		// and appends them into a separate collection
		// then calls GenerateSignature with proper params
		
		public static IRestRequest Authenticate (IRestClient client, IRestRequest request)
		{
			// Only parameters whose values are strings are copied; other value types drop out of
			// the signed data.
			NameValueCollection requestHeaders = new NameValueCollection ();
			foreach (Parameter header in request.Parameters)
			{
				var headerValue = header.Value as string;
				if (headerValue != null && header.Type == ParameterType.HttpHeader)
					requestHeaders.Add (header.Name, headerValue);
			}

			NameValueCollection requestParams = new NameValueCollection ();
			foreach (Parameter param in request.Parameters)
			{
				var paramValue = param.Value as string;
				if (paramValue != null && param.Type == ParameterType.QueryString)
					requestParams.Add (param.Name, paramValue);
			}

			// ParsedData receives the nxs parameters found while signing; nothing here reads it
			// afterwards.
			IDictionary parsedData = new Dictionary<string, object> ();

			// request.Resource supplies the path, and any text after ? in it is cut off by the
			// canonicalizer.
			var stringToSign = GenerateStringToSign (request.Method.ToString (), request.Resource, requestHeaders, requestParams, ref parsedData);

			var signature = GenerateSignature (stringToSign, Globals.session.SecretKey);

			// Header value has the form "NXS accessKey:signature", where the signature is computed
			// from the session secret key.
			request.AddHeader ("Authorization", String.Format ("NXS {0}:{1}", Globals.session.AccessKey, signature));
			return request;
		}

		/// <summary>
		/// DateTime.MinValue is a sentinel that maps to -1. Otherwise partial seconds are floored,
		/// so 1970-01-01 00:01:30.9 gives 90. Subtraction ignores DateTimeKind, so aDate is read as
		/// if it were UTC.
		/// </summary>
		public static int ToInt (this DateTime aDate)
		{
			if (aDate == DateTime.MinValue)
				return -1;

			return (int)Math.Floor ((aDate - UnixEpoch).TotalSeconds);
		}

		public static class StringValues
		{
			public const string TLA = "NXS";
			/// <summary>
			/// Lowercase prefix tested against lowercased query names in the Uri overload of
			/// GenerateStringToSign.
			/// </summary>
			public const string tla = "nxs";
			public const string Signature = "Signature";

			/// <summary>
			/// Code and message pairs for authentication failures; several share the AccessDenied
			/// code but carry different messages.
			/// </summary>
			public static class Errors
			{
				public static class InvalidAccessKey
				{
					public const string Code = "InvalidAccessKey";
					public const string Message = "NXS authorization header is invalid. Provided key did not match active session";
				}
				
				public static class InvalidAuthorizationHeader
				{
					public const string Code = "InvalidArgument";
					public const string Message = "NXS authorization header is invalid. Expected NxsAccessKeyId:signature";
				}

				public static class InvalidDateHeader
				{
					public const string Code = "AccessDenied";
					public const string Message = "NXS authentication requires a valid Date or x-nxs-date header";
				}

				public static class InvalidExpiresParameter
				{
					public const string Code = "AccessDenied";
					public const string Message = "Invalid date (should be seconds since epoch)";
				}

				public static class RequestExpired
				{
					public const string Code = "AccessDenied";
					public const string Message = "Request has Expired";
				}

				public static class RequestTimeTooSkewed
				{
					public const string Code = "RequestTimeTooSkewed";
					public const string Message = "The difference between the request time and the current time is too large.";
				}
				public static class SignatureDoesNotMatch
				{
					public const string Code = "SignatureDoesNotMatch";
					public const string Message = "The request signature we calculated does not match the signature you provided. Check your key and signing method.";
				}
				public static class Unknown
				{
					public const string Code = "UnknownError";
					public const string Message = "An unknown error has occurred. Try back later";
				}
			}

			public static class Headers
			{
				public const string Authorization = "Authorization";
				public const string ContentType = "Content-Type";
				public const string AcceptType = "AcceptType";
				public const string ConsumerId = "X-NXS-ConsumerId";
				public const string ConsumerIp = "X-NXS-ConsumerIp";
				public const string Action = "X-NXS-Action";
				public const string NxsDate = "x-nxs-date";
				public const string Date = "date";
				public const string ContentTypeMD5 = "Content-MD5";

				public static class ContentTypes
				{
					public const string Xml = "text/xml";
				}
			}

			/// <summary>
			/// Names of entries under which signing details are stored.
			/// </summary>
			public static class Keys
			{
				public const string NXSAccessKeyId = "NXS.AccessKeyId";
				public const string NXSSecretKeyId = "NXS.SecretKeyId";
				public const string SignatureProvided = "NXS.SignatureProvided";
				public const string SignatureComputed = "NXS.SignatureComputed";
				public const string StringToSign = "NXS.StringToSign";
				public const string AuthorizationHeaderValue = "NXS.AuthorizationHeaderValue";
				public const string ID = "NXS.ID";
				public const string ConsumerID = "NXS.ConsumerID";
				public const string ConsumerIP = "NXS.ConsumerIP";
				public const string RequestStatus = "NXS.SignedRequestStatus";
				public const string Expires = "NXS.SignatureExpiration";
				public const string Name = "NXS.Name";
				public const string Action = "NXS.Action";
			}

			/// <summary>
			/// Query parameter names; AccessKeyId, Signature and Expires are excluded from the
			/// Uri-based canonical string.
			/// </summary>
			public static class RequestParameters
			{
				public const string AccessKeyId = "NXSAccessKeyId";
				public const string Signature = "Signature";
				public const string Expires = "Expires";
				public const string ConsumerId = "NXSConsumerId";
				public const string ConsumerIp = "NXSConsumerIp";
				public const string Action = "NXSAction";
			}

			public static class Config
			{
				public const string HostId = "HostId";
			}

			public static class Responses
			{
				public static class Forbidden
				{
					public const string Status = "403 Forbidden";
					public const int StatusCode = 403;
					public const string Description = "Forbidden";
				}
			}
		}
	}
}
