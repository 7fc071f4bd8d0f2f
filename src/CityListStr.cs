/// <summary>
/// 内置城市列表 (SearcityHttpGetModel JSON: rows of id and name), parsed at first start when no
/// city list is stored. The municipalities (北京, 天津, 上海, 重庆, 香港, 澳门) are added by
/// ObletroTool.ParseCityCode and are not in it.
/// </summary>
public class CityListStr
{
    public static string cityListStr = "{\"rows\":["
        + "{\"id\":101,\"name\":\"石家庄市\"},{\"id\":102,\"name\":\"太原市\"},{\"id\":103,\"name\":\"呼和浩特市\"},{\"id\":104,\"name\":\"沈阳市\"},"
        + "{\"id\":105,\"name\":\"大连市\"},{\"id\":106,\"name\":\"长春市\"},{\"id\":107,\"name\":\"哈尔滨市\"},{\"id\":108,\"name\":\"南京市\"},"
        + "{\"id\":109,\"name\":\"苏州市\"},{\"id\":110,\"name\":\"无锡市\"},{\"id\":111,\"name\":\"杭州市\"},{\"id\":112,\"name\":\"宁波市\"},"
        + "{\"id\":113,\"name\":\"合肥市\"},{\"id\":114,\"name\":\"福州市\"},{\"id\":115,\"name\":\"厦门市\"},{\"id\":116,\"name\":\"南昌市\"},"
        + "{\"id\":117,\"name\":\"济南市\"},{\"id\":118,\"name\":\"青岛市\"},{\"id\":119,\"name\":\"郑州市\"},{\"id\":120,\"name\":\"武汉市\"},"
        + "{\"id\":121,\"name\":\"长沙市\"},{\"id\":122,\"name\":\"广州市\"},{\"id\":123,\"name\":\"深圳市\"},{\"id\":124,\"name\":\"南宁市\"},"
        + "{\"id\":125,\"name\":\"海口市\"},{\"id\":126,\"name\":\"成都市\"},{\"id\":127,\"name\":\"贵阳市\"},{\"id\":128,\"name\":\"昆明市\"},"
        + "{\"id\":129,\"name\":\"拉萨市\"},{\"id\":130,\"name\":\"西安市\"},{\"id\":131,\"name\":\"兰州市\"},{\"id\":132,\"name\":\"西宁市\"},"
        + "{\"id\":133,\"name\":\"银川市\"},{\"id\":134,\"name\":\"乌鲁木齐市\"}"
        + "]}";
}
