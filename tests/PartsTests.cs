/*
 * Exercises the game end to end through Play, which starts a fresh run with its own temporary
 * prefs file, feeds typed lines (taps, waits, drags, keys) and returns what the game printed. The
 * tests assert on those printed lines and on scene state afterwards. Every test that touches the
 * scene calls Play.Start first. The Compress/md5 and UserInfo tests need no running game.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class PartsTests
{
    [Fact]
    public void TheStoreAnswersUnpaidAndThePopupStays()
    {
        Play.Start();
        string output = Play.Lines("tap btnPurchase", "tap btnPrice2", "wait 0.1", "tap btnPrice2", "wait 0.1", "tap btnRestore", "wait 0.1");
        // Price 2 is tapped twice, so two failure lines end with the product id. Analytics logs
        // purchase=1 for btnPrice2, the button number minus one.
        Assert.Equal(2, output.Split('\n').Count(l => l.StartsWith("Purchase failed: ") && l.EndsWith(".price_2")));
        Assert.Contains("Analytics Purchase: purchase=1", output);
        Assert.Contains("Transactions restored.", output);
        Assert.True(PurchasePopup.Instance.MainContainer.activeSelf);
        // While the popup is open the screen camera stays off; it comes back only when the popup
        // closes.
        Assert.False(GameManager.Instance.ScreenCamera.gameObject.activeSelf);
        output = Play.Lines("tap btnNoThank");
        Assert.Equal(2, output.Split('\n').Count(l => l == "Analytics Purchase: purchase=-1"));
        // Assert.True with == is used instead of Assert.Null because Unity's overloaded == reports
        // a destroyed object as null even though the reference is not.
        Assert.True(PurchasePopup.Instance == null);
        Assert.True(GameManager.Instance.ScreenCamera.gameObject.activeSelf);
    }

    [Fact]
    public void APaidPurchaseShowsTheThanksAndTheFirework()
    {
        Play.Start();
        // Only this test makes the store answer paid; the finally block switches it back so later
        // tests see unpaid answers again.
        UnityPurchasing.AnswerPaidForTests(true);
        try
        {
            Play.Lines("tap btnPurchase", "tap btnPrice1", "wait 0.1");
        }
        finally
        {
            UnityPurchasing.AnswerPaidForTests(false);
        }
        Assert.True(PurchasePopup.Instance.ThankContainer.activeSelf);
        Assert.True(PurchasePopup.Instance.Firework.IsAlive(true));
        Assert.Contains("Analytics Purchase: purchase=-1", Play.Lines("tap btnThanksClose"));
    }

    [Fact]
    public void CompressRoundTripsTextAndMd5GivesLowercaseHex()
    {
        // Repeating the text 200 times makes it compressible enough for the length check below.
        // The empty string covers the zero-length case.
        string repetitive = string.Concat(Enumerable.Repeat("ánh sáng 光 ", 200));
        foreach (string text in new[] { "", "Tiếng Việt có dấu", "中文的光线", repetitive })
            Assert.Equal(text, EGUtils.Decompress(EGUtils.Compress(text)));
        Assert.True(EGUtils.Compress(repetitive).Length < repetitive.Length);
        Assert.Throws<System.FormatException>(() => EGUtils.Decompress("not base64!"));
        // These are the standard MD5 digests of "" and "abc", written as 32 lowercase hex
        // characters.
        Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", EGUtils.md5(""));
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", EGUtils.md5("abc"));
    }

    [Fact]
    public void UserInfoTakesAGamerOnlyWithAPositiveId()
    {
        var info = new UserInfo { Gamer = new UserInfo.GamerData { ID = 1 }, Server = new UserInfo.ServerData { ID = 1 } };
        var server = new UserInfo.ServerData { ID = 2 };
        // An incoming Gamer with ID 0 is ignored, but its Server replaces the old one.
        info.UpdateUserInfo(new UserInfo { Gamer = new UserInfo.GamerData { ID = 0 }, Server = server });
        Assert.Equal(1, info.Gamer.ID);
        Assert.Same(server, info.Server);
        // This update has no Server, and the previous Server object is kept.
        info.UpdateUserInfo(new UserInfo { Gamer = new UserInfo.GamerData { ID = 7 } });
        Assert.Equal(7, info.Gamer.ID);
        Assert.Same(server, info.Server);
    }

    static GameObject Shape(string name, float x, float y)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0);
        // This is a 2 by 1 rectangle centred on the object. As a mesh it needs two triangles,
        // which is the 6 indices checked below.
        go.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-1, -0.5f), new Vector2(1, -0.5f), new Vector2(1, 0.5f), new Vector2(-1, 0.5f) };
        return go;
    }

    [Fact]
    public void BlocksAndMirrorsSwitchBetweenMeshAndSprite()
    {
        Play.Start();
        GameObject block = Shape("Block", 0, 0);
        block.AddComponent<SpriteRenderer>();
        BlockController controller = block.AddComponent<BlockController>();
        controller.SetMeshType(MeshType.MESH);
        Play.Lines("wait 0.1");
        Assert.Null(block.GetComponent<SpriteRenderer>());
        // The mesh checks come after frames have run. The switch back to SPRITE is checked at
        // once, with no wait.
        Assert.Equal(6, block.GetComponent<MeshFilter>().mesh.triangles.Length);
        Assert.Equal("chanduong", block.GetComponent<MeshRenderer>().material.name);
        controller.SetMeshType(MeshType.SPRITE);
        Assert.Null(block.GetComponent<ColliderToMesh>());
        Assert.NotNull(block.GetComponent<SpriteRenderer>());

        GameObject mirror = Shape("Mirror", 3, 0);
        mirror.AddComponent<SpriteRenderer>();
        mirror.AddComponent<Rigidbody2D>().isKinematic = true;
        ReflectController reflect = mirror.AddComponent<ReflectController>();
        reflect.SetMeshType(MeshType.MESH_BALL);
        reflect.SetMeshType(MeshType.MESH);
        Play.Lines("wait 0.1");
        Assert.NotNull(mirror.GetComponent<SlicedSprite>());
        Assert.Equal(6, mirror.GetComponent<MeshFilter>().mesh.triangles.Length);
        reflect.SetMeshType(MeshType.SPRITE);
        Assert.Null(mirror.GetComponent<SlicedSprite>());
        Assert.NotNull(mirror.GetComponent<SpriteRenderer>());
    }

    [Fact]
    public void FinishedParticlesAreDestroyedOrOnlyDeactivated()
    {
        Play.Start();
        var destroyed = new GameObject("Spark").AddComponent<CFX_AutoDestructShuriken>();
        var kept = new GameObject("Glow").AddComponent<CFX_AutoDestructShuriken>();
        kept.OnlyDeactivate = true;
        destroyed.GetComponent<ParticleSystem>().Play();
        kept.GetComponent<ParticleSystem>().Play();
        Play.Lines("wait 0.6");
        // Unity's bool conversion is false for a destroyed component. At 0.6 s both objects still
        // exist and are active.
        Assert.True(destroyed && kept.gameObject.activeSelf);
        Play.Lines("wait 1");
        Assert.True(destroyed == null);
        Assert.True(kept && !kept.gameObject.activeSelf);
    }

    [Fact]
    public void AFallingBodyLogsStartThenOkOnContact()
    {
        Play.Start();
        // The floor's top edge is at -2 + 0.5 = -1.5. A resting body with half-height 0.5
        // therefore ends at y = -1, checked to one decimal below.
        Shape("Floor", 0, -2);
        GameObject body = Shape("Body", 0, 1);
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<FixedController>();
        string output = Play.Lines("wait 0.1");
        Assert.Equal("START", output.Trim());
        output = Play.Lines("wait 1.5");
        Assert.Equal("OK", output.Trim());
        Assert.Equal(-1, body.transform.position.y, 1);
    }

    [Fact]
    public void AnalyticsReportLevelEndsAndPurchases()
    {
        Play.Start();
        Play.Level(1, 1);
        string output = Play.Lines("drag 5 2.8 7 2.8", "wait 1.5");
        Assert.Contains("Analytics GameOver: level=1-1, star=0, score=0, time=0", output);
        // btnPrice4 logs purchase=3 and closing logs -1, matching the button-minus-one pattern of
        // the first test.
        output = Play.Lines("wait 2.5", "tap btnHome", "key escape", "tap btnPurchase", "tap btnPrice4", "tap btnClose");
        Assert.Contains("Analytics Purchase: purchase=3", output);
        Assert.Contains("Analytics Purchase: purchase=-1", output);
    }
}
