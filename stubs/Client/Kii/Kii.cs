// Stand-in for the Kii Cloud Unity SDK (KiiCorp.Cloud.Storage): Kii, buckets, objects, queries, server code
// entries and the SDK's exceptions, over the shared cloud stand-in KiiCloud (Server.dll). A request reaches
// the cloud at once; its callback runs on the next frame, as the SDK delivers answers on Unity's main thread.
using System;
using System.Collections.Generic;
using System.IO;
using JsonOrg;
using UnityEngine.StandIn;

namespace KiiCorp.Cloud.Storage
{
	public static class Kii
	{
		static bool initialized;

		public static void Initialize(string appId, string appKey)
		{
			if (string.IsNullOrEmpty(appId) || string.IsNullOrEmpty(appKey)) throw new ArgumentException("appId and appKey must not be empty");
			initialized = true;
		}

		public static KiiBucket Bucket(string name) { return new KiiBucket(name); }
		public static KiiServerCodeEntry ServerCodeEntry(string name) { return new KiiServerCodeEntry(name); }

		// Runs the request on the cloud now (with no internet: not at all) and hands its error (or null) to the answer on the next frame.
		internal static void Call(Action request, Action<Exception> answer)
		{
			Exception error = null;
			try
			{
				Check();
				request();
			}
			catch (KiiCloudException e)
			{
				error = CloudException.From(e);
			}
			catch (NetworkException e)
			{
				error = e;
			}
			Runtime.Post(() => answer(error));
		}

		internal static T Now<T>(Func<T> request)
		{
			Check();
			try { return request(); }
			catch (KiiCloudException e) { throw CloudException.From(e); }
		}

		static void Check()
		{
			if (!initialized) throw new InvalidOperationException("Kii.Initialize() must be called before using Kii Cloud");
			if (Runtime.Offline) throw new NetworkException("Unable to reach Kii Cloud: no internet connection");
		}
	}

	// The cloud's error answers (403 stays a plain CloudException).
	public class CloudException : Exception
	{
		public CloudException(string message) : base(message) { }

		internal static CloudException From(KiiCloudException e)
		{
			switch (e.Status)
			{
				case 400: return new BadRequestException(e.Message);
				case 401: return new UnauthorizedException(e.Message);
				case 404: return new NotFoundException(e.Message);
				case 409: return new ConflictException(e.Message);
				default: return new CloudException(e.Message);
			}
		}
	}

	public class BadRequestException : CloudException { public BadRequestException(string message) : base(message) { } }
	public class UnauthorizedException : CloudException { public UnauthorizedException(string message) : base(message) { } }
	public class NotFoundException : CloudException { public NotFoundException(string message) : base(message) { } }
	public class ConflictException : CloudException { public ConflictException(string message) : base(message) { } }
	// With no internet the request never reaches the cloud.
	public class NetworkException : CloudException { public NetworkException(string message) : base(message) { } }

	public class KiiBucket
	{
		readonly string name;
		internal KiiBucket(string name) { this.name = name; }

		public KiiObject NewKiiObject(string id) { return new KiiObject(name, id); }

		/// <summary>
		/// The query argument is ignored here, and every object in the bucket comes back in one
		/// result. The SDK instead applies the query's conditions.
		/// </summary>
		public void Query(KiiQuery query, Action<KiiQueryResult<KiiObject>, Exception> callback)
		{
			string all = null;
			Kii.Call(() => all = KiiCloud.QueryBucket(name), e =>
			{
				KiiQueryResult<KiiObject> result = null;
				if (e == null)
				{
					result = new KiiQueryResult<KiiObject>();
					JsonObject objects = new JsonObject(all);
					foreach (string id in objects.Keys()) result.Add(new KiiObject(name, id, objects.GetJsonObject(id)));
				}
				callback(result, e);
			});
		}

		public void Delete(Action<KiiBucket, Exception> callback)
		{
			Kii.Call(() => KiiCloud.DeleteBucket(KiiUser.CurrentUser == null ? null : KiiUser.CurrentUser.ID, name), e => callback(this, e));
		}
	}

	// A query for all the objects of a bucket.
	public class KiiQuery
	{
	}

	public class KiiQueryResult<T> : List<T>
	{
	}

	public class KiiObject
	{
		readonly string bucket, id;
		JsonObject fields;

		internal KiiObject(string bucket, string id, JsonObject fields = null)
		{
			this.bucket = bucket;
			this.id = id;
			this.fields = fields ?? new JsonObject();
		}

		public object this[string key]
		{
			get { return fields.Get(key); }
			set { fields.Put(key, value); }
		}

		public bool Has(string key) { return fields.Has(key); }
		public IEnumerable<string> Keys() { return fields.Keys(); }
		public string GetString(string key) { return fields.GetString(key); }
		public int GetInt(string key) { return fields.GetInt(key); }
		public long GetLong(string key) { return fields.GetLong(key); }
		public bool GetBoolean(string key) { return fields.GetBoolean(key); }
		public JsonObject GetJsonObject(string key) { return fields.GetJsonObject(key); }
		public JsonArray GetJsonArray(string key) { return fields.GetJsonArray(key); }

		public void Refresh(Action<KiiObject, Exception> callback)
		{
			string json = null;
			Kii.Call(() => json = KiiCloud.GetObject(bucket, id), e =>
			{
				if (e == null) fields = new JsonObject(json);
				callback(this, e);
			});
		}

		// Saves every field, replacing those on the cloud (overwrite is always honoured here).
		public void SaveAllFields(bool overwrite, Action<KiiObject, Exception> callback)
		{
			string json = fields.ToString();
			Kii.Call(() => KiiCloud.SaveObject(KiiUser.CurrentUser == null ? null : KiiUser.CurrentUser.ID, bucket, id, json), e => callback(this, e));
		}

		public void DownloadBody(Stream output, Action<KiiObject, Stream, Exception> callback)
		{
			byte[] body = null;
			Kii.Call(() => body = KiiCloud.GetBody(bucket, id), e =>
			{
				if (e == null) output.Write(body, 0, body.Length);
				callback(this, output, e);
			});
		}
	}

	public class KiiServerCodeEntryArgument
	{
		internal readonly JsonObject args;
		KiiServerCodeEntryArgument(JsonObject args) { this.args = args; }

		public static KiiServerCodeEntryArgument NewArgument(JsonObject args) { return new KiiServerCodeEntryArgument(args); }
	}

	public class KiiServerCodeExecResult
	{
		public JsonObject ReturnedValue { get; private set; }
		public int ExecutedSteps { get; private set; }

		internal KiiServerCodeExecResult(JsonObject returnedValue, int executedSteps)
		{
			ReturnedValue = returnedValue;
			ExecutedSteps = executedSteps;
		}
	}

	public class KiiServerCodeEntry
	{
		readonly string name;
		internal KiiServerCodeEntry(string name) { this.name = name; }

		public void Execute(KiiServerCodeEntryArgument argument, Action<KiiServerCodeEntry, KiiServerCodeEntryArgument, KiiServerCodeExecResult, Exception> callback)
		{
			string args = argument == null ? null : argument.args.ToString(), reply = null;
			string user = KiiUser.CurrentUser == null ? null : KiiUser.CurrentUser.ID;
			// ExecutedSteps is always 1 in this stub, not a count reported by the cloud.
			Kii.Call(() => reply = KiiCloud.ExecuteServerCode(name, args, user),
				e => callback(this, argument, e == null ? new KiiServerCodeExecResult(new JsonObject(reply), 1) : null, e));
		}
	}
}
