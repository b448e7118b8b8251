using UnityEngine;
using Xunit;

public class ChatTests
{
	[Fact]
	public void ChatShowsItsLastLinesAndPassesTypedLinesOn()
	{
		ChatBox chat = null;
		MessageLog screen = null;
		GameObject log = null;
		EngineHost.Reset();
		GameData.PlayerInput.Clear();
		EngineHost.Build(() =>
		{
			screen = new GameObject("Desktop").AddComponent<MessageLog>();
			GameObject window = new GameObject("Window_Chat");
			window.transform.SetParent(screen.transform);
			GameObject box = new GameObject("Chat");
			box.transform.SetParent(window.transform);
			box.AddComponent<TextMesh>();
			chat = box.AddComponent<ChatBox>();
			GameObject field = new GameObject("Field");
			field.transform.SetParent(window.transform);
			field.AddComponent<TextMesh>();
			chat.field = field.AddComponent<TextMeshField>();
			EngineHost.Set(chat, "maxLines", 3);
			EngineHost.Set(chat, "lineLength", 12);

			log = new GameObject("ChatLog");
			log.AddComponent<TextMesh>();
			log.AddComponent<RedBlueEffect>();
			log.AddComponent<DisplayChatLog>();
			log.SetActive(false);
		});
		EngineHost.Frame();
		TextMesh shown = chat.GetComponent<TextMesh>();

		chat.AddMessage("<a> one");
		chat.AddMessage("<a> two");
		chat.AddMessage("<a> three four five");
		Assert.Equal("<a> two\n<a> three\nfour five", shown.text);

		EngineHost.TypeText("hello");
		Assert.Equal("hello", chat.field.GetComponent<TextMesh>().text);
		EngineHost.TypeText("\n");
		Assert.Equal(new[] { "hello" }, GameData.PlayerInput);
		Assert.Equal(new[] { ">> hello" }, screen.got);
		Assert.Equal("<a> three\nfour five\n>> hello", shown.text);
		Assert.Equal("", chat.field.GetText());

		EngineHost.TypeText("  ");
		EngineHost.TypeText("\n");
		Assert.Single(GameData.PlayerInput);
		Assert.Single(screen.got);

		GameData.PlayerInput.AddRange(new[] { "b", "c", "d", "e" });
		log.SetActive(true);
		Assert.Equal("hello | b | c | d | \ne | ", log.GetComponent<TextMesh>().text);
		Assert.Empty(EngineHost.errors);
	}
}
