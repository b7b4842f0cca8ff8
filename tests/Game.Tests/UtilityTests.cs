using System.Linq;
using UnityEngine;
using Xunit;

// the small utilities, through the scripts that use them; the ones no script uses, by what they do
public class UtilityTests : GameTest
{
	[Fact]
	public void Singleton_makes_one_instance_and_a_second_one_goes()
	{
		new GameObject("sdkbox").AddComponent<Sdkbox.IAP>();
		InAppShopController shop = InAppShopController.Instance;
		Assert.Equal("InAppShopController", shop.name);
		Assert.Same(shop, InAppShopController.Instance);

		GameObject other = new GameObject("other");
		other.AddComponent<InAppShopController>();
		Player.Frame();
		Assert.False(other);
		Assert.Same(shop, InAppShopController.Instance);
		Assert.Empty(Errors);
	}

	[Fact]
	public void FileEncryptor_decrypts_what_it_encrypts()
	{
		string secret = FileEncryptor.Encrypt("coins=700;gems=12");
		Assert.NotEqual("coins=700;gems=12", secret);
		Assert.Equal("coins=700;gems=12", FileEncryptor.Decrypt(secret));
	}

	[Fact]
	public void Image_localization_shows_the_country_image_when_localized()
	{
		try
		{
			SocialHandler.isLocalized = true;
			SocialHandler.CountryCode = "in";
			GameObject image = new GameObject("image");
			tk2dSprite sprite = image.AddComponent<tk2dSprite>();
			imagelocalization local = image.AddComponent<imagelocalization>();
			local.globalimageName = "btn_play";
			local.isImageScale = true;
			Player.Frame();
			Assert.Equal(sprite.GetSpriteIdByName("btn_play_in"), sprite.spriteId);
			Assert.Equal(new Vector3(1.3f, 1.3f, 1.3f), sprite.scale);

			SocialHandler.isLocalized = false;
			image = Object.Instantiate(image);
			Player.Frame();
			Assert.Equal(sprite.GetSpriteIdByName("btn_play"), image.GetComponent<tk2dSprite>().spriteId);
		}
		finally
		{
			SocialHandler.isLocalized = false;
			SocialHandler.CountryCode = string.Empty;
		}
	}

	[Fact]
	public void PixelManager_fits_the_wide_screen_and_PixelSetter_places_by_it()
	{
		try
		{
			Screen.width = 1280;
			Screen.height = 720;
			PixelManager.MultiplierSet = false;
			PixelManager pixels = new GameObject("PixelManager").AddComponent<PixelManager>();
			pixels.StartCoroutine(pixels.initPixelManager());
			// a setter that starts in the same frame as the manager
			GameObject early = new GameObject("early");
			early.transform.position = new Vector3(3, 1, 0);
			early.AddComponent<PixelSetter>();
			Player.Seconds(0.2f);
			Assert.Equal(3 * PixelManager.PixelMultiplier, early.transform.position.x, 4);
			Assert.Equal(1280f / 720 * 10 / 15, PixelManager.PixelMultiplier, 4);
			Vector3 centre = PixelManager.ScreenToWorldPoint(new Vector3(640, 360, 0));
			Assert.Equal(0f, centre.x, 4);
			Assert.Equal(0.15f, centre.y, 4);

			GameObject button = new GameObject("button");
			button.transform.position = new Vector3(3, 1, 0);
			button.AddComponent<PixelSetter>();
			Player.Frame();
			Assert.Equal(3 * PixelManager.PixelMultiplier, button.transform.position.x, 4);
		}
		finally
		{
			PixelManager.PixelMultiplier = 1;
		}
	}

	[Fact]
	public void PipeAnimation_fills_a_pipe_piece_by_piece_and_goes()
	{
		GameObject[] pipes = { new GameObject("pipe_1"), new GameObject("pipe_2") };
		pipes[1].transform.localEulerAngles = new Vector3(0, 180, 0);
		foreach (GameObject pipe in pipes)
			for (int i = 1; i <= 10; i++)
			{
				GameObject piece = new GameObject(i.ToString());
				piece.transform.parent = pipe.transform;
				piece.SetActive(false);
			}
		// s_menu.pipe_anim adds it to the pipe of the lab just unlocked
		foreach (GameObject pipe in pipes)
			pipe.AddComponent<PipeAnimation>();

		Player.Seconds(0.5f);
		Assert.True(pipes[0].transform.FindChild("1").gameObject.activeSelf);
		Assert.False(pipes[0].transform.FindChild("10").gameObject.activeSelf);
		Assert.True(pipes[1].transform.FindChild("10").gameObject.activeSelf);
		Assert.False(pipes[1].transform.FindChild("1").gameObject.activeSelf);

		Player.Seconds(1.5f);
		foreach (GameObject pipe in pipes)
		{
			Assert.True(pipe.transform.Cast<Transform>().All(t => t.gameObject.activeSelf));
			Assert.Null(pipe.GetComponent<PipeAnimation>());
		}
		Assert.Equal(0f, pipes[0].transform.FindChild("5").localPosition.z);
		Assert.Equal(0.2f, pipes[1].transform.FindChild("5").localPosition.z, 4);
		Assert.Empty(Errors);
	}

	[Fact]
	public void DestroyObject_takes_its_object_away_after_its_time()
	{
		GameObject prefab = new GameObject("effect");
		Player.Register("effect", prefab);
		prefab.AddComponent<s_destroyObject>().time = 0.5f;
		GameObject effect = Object.Instantiate(prefab);
		Player.Seconds(0.4f);
		Assert.True(effect);
		Player.Seconds(0.2f);
		Assert.False(effect);
	}

	[Fact]
	public void A_popup_marked_not_to_destroy_is_put_aside_when_it_closes()
	{
		Scene.Boot();
		GameObject kept = new GameObject("kept"), dropped = new GameObject("dropped");
		kept.AddComponent<s_doNotDestroy>();

		Camera.main.SendMessage("ClosePopUps", kept);
		Camera.main.SendMessage("ClosePopUps", dropped);
		Player.Seconds(1);

		Assert.True(kept);
		Assert.False(kept.activeSelf);
		Assert.Equal(new Vector3(20, 0, -7), kept.transform.position);
		Assert.False(dropped);
		Assert.Empty(Errors);
	}
}
