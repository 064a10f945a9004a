using System;
using BelviNia.EvviTec.Ads;
using BelviNia.TJIOS;
using UnityEngine;

/// <summary>
/// Does the vendor SDK's part for one ad adapter: creates the adapter named by the first argument,
/// calls its Init with the other arguments (`-` is null), then runs one command a line from standard
/// input. The native calls show as the device stand-in's log lines, printed as they come.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		Application.logMessageReceived += (text, stack, type) => Console.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
		var type = args.Length > 0 ? typeof(AdsBase).Assembly.GetType("BelviNia.EvviTec.Ads." + args[0]) : null;
		if (type == null || !type.IsSubclassOf(typeof(AdsBase)))
		{
			Console.WriteLine("usage: dotnet run --project examples/Ads -- VivoAds|VungleAds|WuganAds|XiaomiAds|YixinAds|YumiAds KEY...");
			return;
		}
		var ads = (AdsBase)Activator.CreateInstance(type);
		Action<bool> answer = ok => Console.WriteLine("answer " + ok);
		Do(() => ads.Init(Array.ConvertAll(args[1..], key => key == "-" ? null : key)));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			var word = line.Trim().Split(' ');
			Do(() =>
			{
				if (line.Contains("|")) ads.OnADCallBack(line.Trim());
				else if (word[0] == "banner") ads.ShowBanner(answer);
				else if (word[0] == "insert") ads.ShowInsert(answer);
				else if (word[0] == "incent") ads.ShowIncent(answer);
				else if (word[0] == "splash") ads.ShowSplash(answer);
				else if (word[0] == "ready") Console.WriteLine("banner " + ads.IsBannerReady() + ", insert " + ads.IsInsertReady() + ", incent " + ads.IsIncentReady() + ", splash " + ads.IsSplashReady());
				else if (word[0] == "load") ads.LoadIncent();
				else if (word[0] == "closebanner") ads.CloseBanner();
				else if (word[0] == "state") TJSDKBase.Instance.AdLocState = Enum.Parse<AdLocation.AdLocState>(word[1]);
				else if (word[0] == "wait") EngineHost.Run(float.Parse(word[1]));
				else Console.WriteLine("commands: banner, insert, incent, splash, ready, load, closebanner, state NAME, wait SECONDS, Type|event[|detail]");
			});
		}
	}

	/// <summary>An exception shows as the SDK would log it, and the next line is read.</summary>
	static void Do(Action action)
	{
		try { action(); }
		catch (Exception e) { Console.WriteLine("[Exception] " + e.GetType().Name + ": " + e.Message); }
	}
}
