using UnityEngine;
using Xunit;

// The frame loop as the game's behaviours rely on it.
public class EngineTests : GameTest
{
	[Fact]
	public void NotificationHidesItselfAfterItsTimeThenIsDestroyed()
	{
		NotificationLayerController n = NotificationLayerController.CreateI("icon", "Title", "Text", null, 2);
		Assert.Equal("Title", n.notificationTitle.text);
		Run(1.9f);
		Assert.True(n);
		Assert.Equal(1f, n.GetComponent<CanvasGroup>().alpha, 2);
		Run(0.2f + 0.6f + 0.1f);
		Assert.False(n);
	}
}
