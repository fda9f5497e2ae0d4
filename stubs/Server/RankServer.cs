// Stand-in for the game's online rank server and for the NIST time page (actualtime.cgi):
// one loopback HTTP server that the game reaches through the http_proxy setting. State lives in memory.
// Usage: RankServer.exe [--port N]   (0 or none = a free port; prints "listening on <port>" first)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

static class RankServer
{
	// board (the method that updates it) -> field posted with the score
	static readonly Dictionary<string, string> scoreFields = new Dictionary<string, string>
	{
		{ "UpdateSurvivedTimesRank", "survivedTimes" },
		{ "UpdateWeekSurvivedTimesRank", "weekSurvivedTimes" },
		{ "UpdateKilledEnemyRank", "killedEnemy" },
	};
	static readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();
	const int TopRows = 20;

	static void Main(string[] args)
	{
		int i = Array.IndexOf(args, "--port");
		TcpListener listener = new TcpListener(IPAddress.Loopback, i >= 0 ? int.Parse(args[i + 1]) : 0);
		listener.Start();
		Console.WriteLine("listening on " + ((IPEndPoint)listener.LocalEndpoint).Port);
		Console.Out.Flush();
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			new Thread(() => Serve(client)) { IsBackground = true }.Start();
		}
	}

	static void Serve(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			try
			{
				string[] head = ReadHead(stream).Split(new[] { "\r\n" }, StringSplitOptions.None);
				string[] requestLine = head[0].Split(' ');
				Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				foreach (string line in head.Skip(1))
				{
					int colon = line.IndexOf(':');
					if (colon > 0)
						headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
				}
				string value;
				if (headers.TryGetValue("Expect", out value) && value.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
					Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
				byte[] body = new byte[headers.TryGetValue("Content-Length", out value) ? int.Parse(value) : 0];
				for (int read = 0, n; read < body.Length; read += n)
					if ((n = stream.Read(body, read, body.Length - read)) == 0)
						throw new IOException("body cut short");

				// proxy form (absolute URI) or origin form
				string target = requestLine.Length > 1 ? requestLine[1] : "/";
				string path = target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ? new Uri(target).AbsolutePath : target.Split('?')[0];
				int status;
				string answer = Answer(requestLine[0], path, Encoding.UTF8.GetString(body), out status);
				Write(stream, "HTTP/1.1 " + status + (status == 200 ? " OK" : status == 400 ? " Bad Request" : " Not Found")
					+ "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + Encoding.UTF8.GetByteCount(answer)
					+ "\r\nConnection: close\r\n\r\n" + answer);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("request failed: " + e.Message);
			}
		}
	}

	static string Answer(string method, string path, string body, out int status)
	{
		status = 200;
		if (method == "GET" && path.EndsWith("actualtime.cgi"))
		{
			long micro = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks / 10;
			return "<timestamp time=\"" + micro + "\" delay=\"0\"/>";
		}
		if (method != "POST")
		{
			status = 404;
			return "not found";
		}
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in body.Split('&'))
		{
			string[] kv = pair.Split(new[] { '=' }, 2);
			form[Decode(kv[0])] = kv.Length > 1 ? Decode(kv[1]) : "";
		}
		string formMethod, id, scoreText, scoreField;
		long score;
		form.TryGetValue("method", out formMethod);
		if (formMethod == "GetNewID")
			return Guid.NewGuid().ToString("N");
		if (formMethod == null || !scoreFields.TryGetValue(formMethod, out scoreField)
			|| !form.TryGetValue("id", out id) || id == "" || id.Contains("/") || id.Contains("|")
			|| !form.TryGetValue(scoreField, out scoreText) || !long.TryParse(scoreText, out score))
		{
			status = 400;
			return "bad request";
		}
		lock (boards)
		{
			Dictionary<string, long> board;
			if (!boards.TryGetValue(formMethod, out board))
				boards[formMethod] = board = new Dictionary<string, long>();
			board[id] = score;
			StringBuilder rows = new StringBuilder();
			int rank = 0;
			foreach (KeyValuePair<string, long> row in board.OrderByDescending(r => r.Value).ThenBy(r => r.Key, StringComparer.Ordinal).Take(TopRows))
				rows.Append(++rank).Append('|').Append(row.Key).Append('|').Append(row.Value).Append('/');
			return rows.ToString();
		}
	}

	static string Decode(string s)
	{
		return Uri.UnescapeDataString(s.Replace('+', ' '));
	}

	static string ReadHead(Stream stream)
	{
		List<byte> bytes = new List<byte>();
		int b;
		while ((b = stream.ReadByte()) >= 0)
		{
			bytes.Add((byte)b);
			int n = bytes.Count;
			if (n >= 4 && bytes[n - 4] == '\r' && bytes[n - 3] == '\n' && bytes[n - 2] == '\r' && bytes[n - 1] == '\n')
				return Encoding.ASCII.GetString(bytes.ToArray(), 0, n - 4);
		}
		throw new IOException("connection closed before the request head ended");
	}

	static void Write(Stream stream, string text)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		stream.Write(bytes, 0, bytes.Length);
	}
}
