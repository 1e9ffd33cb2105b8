namespace taltanor.CP
{
	/// <summary>
	/// 专属名称
	/// </summary>
	public enum CPType
	{
		/// <summary>
		/// 重庆时时彩
		/// </summary>
		cqssc = 1,
		/// <summary>
		/// 江西时时彩
		/// </summary>
		jxssc = 2,
		/// <summary>
		/// 哈尔滨时时彩
		/// </summary>
		hljssc = 3,
/// <summary>
/// 天津时时彩
/// </summary>
tjssc = 4,
/// <summary>
/// 河南时时彩
/// </summary>
hnssc = 5,
/// <summary>
/// 福建时时彩
/// </summary>
fjssc = 6,
/// <summary>
/// 新疆时时彩
/// </summary>
xjssc = 7,
/// <summary>
/// 双色球
/// </summary>
ssq = 8,
/// <summary>
/// 超级大乐透
/// </summary>
cjdlt = 9,
/// <summary>
/// 福彩3D
/// </summary>
fc3d = 10,
/// <summary>
/// 排列5
/// </summary>
pls = 11,
/// <summary>
/// 上证8+3
/// </summary>
ssl = 12,
/// <summary>
/// 排列5五星
/// </summary>
plw = 13,
/// <summary>
/// 七星彩
/// </summary>
qxc = 14,
/// <summary>
/// 七乐彩
/// </summary>
qlc = 15,
/// <summary>
/// 22选5(天津11选5)
/// </summary>
tc22x5 = 16,
/// <summary>
/// 山东11选5
/// </summary>
sd11x5 = 17,
/// <summary>
/// 江西11选5
/// </summary>
jx11x5 = 18,
/// <summary>
/// 广东11选5
/// </summary>
gd11x5 = 19,
/// <summary>
/// 重庆11选5
/// </summary>
cq11x5 = 20,
/// <summary>
/// 山东16选5
/// </summary>
sdqyh = 21,
/// <summary>
/// 湖南11选5
/// </summary>
hnjlc = 22,
/// <summary>
/// 江苏11选5
/// </summary>
js11x5 = 23,
/// <summary>
/// 广东快乐十分
/// </summary>
gdklsf = 24,
/// <summary>
/// 广西快乐十分
/// </summary>
gxklsf = 25,
/// <summary>
/// 天津快乐十分
/// </summary>
tjklsf = 26,
/// <summary>
/// 北京快乐8 
/// </summary>
pks = 27,
/// <summary>
/// 江苏快三
/// </summary>
jsks = 28,
/// <summary>
/// 安徽11选5
/// </summary>
ah11x5 = 29,
/// <summary>
/// 湖北快三
/// </summary>
hbks = 30,
/// <summary>
/// 吉林快三
/// </summary>
jlks = 31,
/// <summary>
/// 北京快乐8(新)
/// </summary>
kl8 = 32,
/// <summary>
/// 重庆快乐十分
/// </summary>
cqklsf = 33,
/// <summary>
/// 上海11选5
/// </summary>
sh11x5 = 34,
/// <summary>
/// 河北快三
/// </summary>
hebeiks = 35,
/// <summary>
/// 上海快三
/// </summary>
shks=36,
/// <summary>.
/// 贵州快三
/// </summary>
gzks=37,
/// <summary>
/// 福建快三
/// </summary>
fjks=38,
/// <summary>
/// 广西快三
/// </summary>
gxks=39,
/// <summary>
/// 四川快乐扑克3
/// </summary>
scklse=40,
/// <summary>
/// 辽宁快乐扑克3
/// </summary>
lnklse=41,
/// <summary>
/// 浙江快乐扑克3
/// </summary>
zjklse=42,
/// <summary>
/// 安徽快乐8
/// </summary>
azkl8=43,
/// <summary>
/// 香港六合彩
/// </summary>
lhc=44,
/// <summary>
/// 河南快乐十分
/// </summary>
hnklsf = 45,
/// <summary>
/// 云南快乐十分
/// </summary>
ynklsf = 46,
/// <summary>
/// 幸运赛车
/// </summary>
xysc = 47
	}
}
