using System;

/// <summary>
/// Random player names for ChangeNamePopup: a family name followed by a one or two character given name, drawn from
/// male or female characters.
/// </summary>
public static class RandomName
{
    private static readonly string[] mFamilyNames = { "李", "王", "張", "劉", "陳", "楊", "趙", "黃", "周", "吳", "徐", "孫", "馬", "朱", "胡", "郭", "何", "林", "高", "羅", "鄭", "梁", "謝", "宋", "唐", "韓", "馮", "曹", "諸葛", "司馬", "歐陽", "慕容" };
    private static readonly string[] mMaleNames = { "天", "龍", "飛", "雲", "傑", "豪", "峰", "浩", "軒", "宇", "霸", "威", "武", "剛", "勇", "鵬", "嘯", "風", "俊", "晨", "逸", "凌", "昊", "烈" };
    private static readonly string[] mFemaleNames = { "雪", "月", "婷", "嫣", "琳", "瑤", "蓉", "憐", "媛", "靈", "霜", "蝶", "夢", "玉", "香", "蘭", "馨", "珊", "怡", "晴", "婉", "柔", "嬌", "紫" };
    private static readonly Random mRandom = new Random();

    public static string GetMaleName()
    {
        return Create(mMaleNames);
    }

    public static string GetFemaleName()
    {
        return Create(mFemaleNames);
    }

    private static string Create(string[] givenNames)
    {
        string name = mFamilyNames[mRandom.Next(mFamilyNames.Length)] + givenNames[mRandom.Next(givenNames.Length)];
        // Half of the names get a second given-name character.
        if (mRandom.Next(2) == 1)
        {
            name += givenNames[mRandom.Next(givenNames.Length)];
        }
        return name;
    }
}
