// Stand-in of WWW: a real HTTP GET, started in the constructor on a background task; a coroutine can wait on it.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IYieldWait
	{
		static readonly HttpClient client = new HttpClient();
		static readonly List<Task> started = new List<Task>();
		readonly Task<(string text, string error)> get;

		public WWW(string url)
		{
			get = Task.Run(() => Get(url));
			lock (started)
			{
				started.RemoveAll(t => t.IsCompleted);
				started.Add(get);
			}
		}

		// The quit lets the requests still on their way leave and come back first, and waits no longer.
		internal static void Finish()
		{
			Task[] left;
			lock (started)
				left = started.ToArray();
			Task.WaitAll(left);
		}

		// The body, and the error as Unity gives it: the status line when the answer is not a success, else the failure.
		static async Task<(string, string)> Get(string url)
		{
			try
			{
				using (HttpResponseMessage answer = await client.GetAsync(url))
				{
					string body = await answer.Content.ReadAsStringAsync();
					return (body, answer.IsSuccessStatusCode ? null : (int)answer.StatusCode + " " + answer.ReasonPhrase);
				}
			}
			catch (Exception e)
			{
				return ("", e.Message);
			}
		}

		public bool isDone
		{
			get { return get.IsCompleted; }
		}

		public string error
		{
			get { return isDone ? get.Result.error : null; }
		}

		public string text
		{
			get { return isDone ? get.Result.text : ""; }
		}

		bool IYieldWait.KeepWaiting
		{
			get { return !isDone; }
		}
	}
}
