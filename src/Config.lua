return {
	Title = "特质修改",
	Author = "Welrerel",
	BackendPlugins = { [1] = "FeaturesMOD.dll" },
	DefaultSettings = {
		[1] = { SettingType = "Toggle", Key = "onlyGood", DisplayName = "基础特质全优性", DefaultValue = false },
		[2] = { SettingType = "Slider", Key = "num", DisplayName = "基础特质个数", MinValue = 1, MaxValue = 8, DefaultValue = 5 },
		[3] = { SettingType = "Toggle", Key = "qiCai", DisplayName = "七彩", DefaultValue = false },
		[4] = { SettingType = "Toggle", Key = "taiHe", DisplayName = "太和", DefaultValue = false },
		[5] = { SettingType = "Toggle", Key = "gaoShi", DisplayName = "高士", DefaultValue = false },
		[6] = { SettingType = "Toggle", Key = "tingTing", DisplayName = "亭亭", DefaultValue = false },
		[7] = { SettingType = "Toggle", Key = "xianTian", DisplayName = "先天", DefaultValue = false },
		[8] = { SettingType = "Toggle", Key = "closeFri", DisplayName = "密友也得", DefaultValue = false },
		[9] = { SettingType = "Toggle", Key = "huanYue", DisplayName = "幻月也得", DefaultValue = false },
	},
}
