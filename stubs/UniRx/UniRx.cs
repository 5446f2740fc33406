// Plain stand-in for the UniRx library (not served by any registry), with the members the SDK calls:
// ReactiveProperty, ObservableWWW.Post as a real HTTP POST, and Subscribe. As in UniRx, the
// callbacks run on the main thread, here on the engine stand-in's frame step.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using UnityEngine;

namespace UniRx
{
	public class ReactiveProperty<T>
	{
		/// <summary>
		/// Setting Value here notifies nothing, unlike UniRx, where ReactiveProperty is itself
		/// observable and pushes each changed value to its subscribers.
		/// </summary>
		public T Value { get; set; }

		public ReactiveProperty() { }

		public ReactiveProperty(T initialValue)
		{
			Value = initialValue;
		}
	}

	public static class ObservableWWW
	{
		static readonly HttpClient client = new HttpClient();

		public static IObservable<string> Post(string url, byte[] postData, Dictionary<string, string> headers)
		{
			return new PostObservable(url, postData, headers);
		}

		class PostObservable : IObservable<string>
		{
			readonly string url;
			readonly byte[] body;
			readonly Dictionary<string, string> headers;

			public PostObservable(string url, byte[] body, Dictionary<string, string> headers)
			{
				this.url = url;
				this.body = body;
				this.headers = headers;
			}

			public IDisposable Subscribe(IObserver<string> observer)
			{
				HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
				request.Content = new ByteArrayContent(body);
				foreach (KeyValuePair<string, string> h in headers)
				{
					if (h.Key == "Content-Type") request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
					else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}

				client.SendAsync(request).ContinueWith(t =>
				{
					try
					{
						HttpResponseMessage response = t.Result;
						string text = response.Content.ReadAsStringAsync().Result;
						// A failed status reaches onError as an HttpRequestException holding the
						// code and body, unlike UniRx, which reports a WWWErrorException.
						if (!response.IsSuccessStatusCode) throw new HttpRequestException((int)response.StatusCode + " " + text);
						EngineLoop.Post(() => { observer.OnNext(text); observer.OnCompleted(); });
					}
					catch (Exception e)
					{
						Exception error = e is AggregateException ? e.InnerException : e;
						EngineLoop.Post(() => observer.OnError(error));
					}
				});
				return request;
			}
		}
	}

	public static class ObservableExtensions
	{
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
		{
			return source.Subscribe(new Observer<T>(onNext, onError));
		}

		class Observer<T> : IObserver<T>
		{
			readonly Action<T> onNext;
			readonly Action<Exception> onError;

			public Observer(Action<T> onNext, Action<Exception> onError)
			{
				this.onNext = onNext;
				this.onError = onError;
			}

			public void OnNext(T value) { onNext(value); }
			public void OnError(Exception error) { onError(error); }
			public void OnCompleted() { }
		}
	}
}
