/*
 * Keeps the music and shadow switches as ints: Initialize reads them from PlayerPrefs with 1 as
 * the default, and each setter updates its field and saves at once.
 */
using UnityEngine;

//游戏设置: 背景音乐与阴影开关, 保存在PlayerPrefs
public static class GameOptions
{
	public static int BGM = 1;
	public static int Shadow = 1;

	public static void Initialize()
	{
		BGM = PlayerPrefs.GetInt("BGM", 1);
		Shadow = PlayerPrefs.GetInt("Shadow", 1);
	}

	public static void SetBGM(int bgm)
	{
		BGM = bgm;
		PlayerPrefs.SetInt("BGM", bgm);
		PlayerPrefs.Save();
	}

	public static void SetShadow(int shadow)
	{
		Shadow = shadow;
		PlayerPrefs.SetInt("Shadow", shadow);
		PlayerPrefs.Save();
	}
}
