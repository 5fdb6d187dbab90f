namespace Mahjong
{
    /// <summary>
    /// 設定の一行（コンマ区切り）の項目番号
    /// </summary>
    public enum ConfigField
    {
        /// <summary>0: 固有ID（"#" 付きのキー）</summary>
        _01_固有ID = 0,
        Id = 0,
        /// <summary>1: 設定値1、画像の抜き色、高校名</summary>
        _02_設定値1 = 1,
        TextureIndex = 1,
        Name = 1,
        /// <summary>2: 画像ファイル、１人目</summary>
        TextureFile = 2,
        Member1 = 2,
        /// <summary>3: 画像の幅、２人目</summary>
        SourceWidth = 3,
        Member2 = 3,
        /// <summary>4: 画像の縦、３人目</summary>
        SourceHeight = 4,
        Member3 = 4,
        /// <summary>5: 表示の横、４人目</summary>
        Width = 5,
        Member4 = 5,
        /// <summary>6: 表示の縦、５人目</summary>
        Height = 6,
        Member5 = 6,
        /// <summary>7: 表示X</summary>
        X = 7,
        /// <summary>8: 表示Y</summary>
        Y = 8,
    }
}
