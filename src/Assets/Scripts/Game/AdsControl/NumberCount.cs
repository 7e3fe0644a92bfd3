/*
 * A static instance offers string helpers for large floats. They expand scientific notation to
 * plain digits, strip grouping commas and decimals, and shorten numbers with suffixes from
 * EnCount. Within this class, only the context-menu command fills EnCount.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 数值计数
/// </summary>
public class NumberCount : MonoBehaviour
{
    public static NumberCount counter;

    public string test;
    public float testf;

    void Awake()
    {
        counter = this;
        test = ChangeFloatToNormalByDecimal((9999999999).ToString());
    }
    public string ChangeFloatToNormalByDecimal(string strFloat)
    {
        if (strFloat.Contains("E"))//  strFloat是从float类型转为string类型后存在科学计数法的数值  
        {
            //解析float转string后是科学计数法格式的数值 主要看后面的数字 如4.329312E-11 得到的decimal数值为0.000000000043293  

            //解析4.5675E+11 得到的decimal数值为 456750000000  
            decimal decimalValue = decimal.Parse(strFloat, NumberStyles.Float);
            return decimalValue.ToString();
        }
        return strFloat;
    }
    public string ChangeFloatToNormalByRemoveComma(float changefloat)
    {
        // For 1234567 the N format gives 1,234,567.00, and cutting at the point and dropping the
        // commas leaves 1234567.
        string str = changefloat.ToString("N", CultureInfo.InvariantCulture);
        if (str.Contains("."))
        {
            //然后将小数点后面的部分删除
            str= str.Remove(str.IndexOf("."));
        }
        //如果含有“，”号用空表示替换掉
        if (str.Contains(","))
        {
            do
            {
                str= str.Remove(str.IndexOf(","), 1);
            } while (str.IndexOf(",") >= 0);//一直循环到不含有“，”为止
        }
        return str;
    }

    string[] Letters = { "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z" };

    [ContextMenu("设置英文计数")]
    void SetEnCountList()
    {
        // Fills k, m, b and t, then every pair from aa to zz, giving 4 + 676 entries; index 0
        // means thousands.
        EnCount.Clear();
        EnCount.Add("k");
        EnCount.Add("m");
        EnCount.Add("b");
        EnCount.Add("t");
        for (int i = 0; i < Letters.Length; i++)
        {
            for (int j = 0; j < Letters.Length; j++)
            {
                EnCount.Add(Letters[i] + Letters[j]);
            }
        }
    }
    public List<string> EnCount;
   public string UseEnCount(float OriFloat,int DecimalLength)
   {
        string NewStr = ChangeFloatToNormalByRemoveComma(OriFloat);
        if (NewStr.Length > 3)
        {
            // Example, 1234567 with DecimalLength 2: length 7, a 1-digit head, head string 1.23,
            // group count 2 and unit index 1, giving 1.23m. For 123456, length 6 and index 0 give
            // 123.45k.
            int HeadLength = NewStr.Length % 3 ==0 ? 3 : NewStr.Length % 3;
            string HeadStr =  DecimalLength != 0 ? NewStr.Substring(0, HeadLength) + "." + NewStr.Substring(HeadLength, DecimalLength) : NewStr.Substring(0, HeadLength);
            int GroupCount = NewStr.Length / 3 ;
            int UnitIndex = NewStr.Length % 3 == 0 ? GroupCount -2 :GroupCount -1;
            return HeadStr + EnCount[UnitIndex];
        }

        // Numbers of three digits or fewer come back as the float's own string.
        return OriFloat.ToString();
    }
}
