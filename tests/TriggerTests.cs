using System.Linq;
using UnityEngine;
using Xunit;

public class TriggerTests
{
    [Fact]
    public void DialogTriggerShowsItsLineOverBubsyOnceWhenThePlayerEnters()
    {
        Rigidbody player = null;
        DialogTrigger trigger = null;
        World.Load(() =>
        {
            World.MainCamera(new Vector3(0, 0, -10));
            World.Dialogs();
            player = World.Player();
            trigger = World.Volume<DialogTrigger>("talk", new Vector3(0, 0, 5));
            trigger.text = "hi there";
        });
        World.MoveTo(player, new Vector3(0, 0, 5), 2f);

        DialogBox box = Object.FindObjectOfType<DialogBox>();
        Assert.Equal("hi there", box.textString);
        Assert.Same(player.transform, box.target);
        Assert.False(trigger.gameObject.activeSelf);
    }
}
