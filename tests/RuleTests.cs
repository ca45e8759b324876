/*
 * Checks shop prices, the coin thresholds for buy buttons, how a round's distance is compared with
 * the record, and the power-up cap per record. It reuses JobTests' helpers through using static.
 */
using Xunit;
using static JobTests;

/// <summary>The rules the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void Each_paint_and_light_buy_costs_the_price_shown_before_it()
    {
        Start(("all_coins", 1000));
        // Paints cost 100 then 200 (1000 to 700), and the next price shown is 300.
        Run("click view_shop", "click buy_mat", "click buy_mat");
        Assert.Equal("700 coins", Text("txt_coins_all"));
        Assert.Equal("price: 300", Text("txt_count_buy_mat"));
        // Lights cost 150 then 300 (700 to 250). The next price of 450 is more than 250, so the
        // button is off.
        Run("click buy_light", "click buy_light");
        Assert.Equal("250 coins", Text("txt_coins_all"));
        Assert.Equal("price: 450", Text("txt_count_buy_light"));
        Assert.False(On("buy_light"));
    }

    [Theory]
    [InlineData(99, false, false)]
    [InlineData(150, true, true)]
    public void Paint_and_light_buy_buttons_follow_the_balance(int coins, bool paint, bool light)
    {
        Start(("all_coins", coins));
        Run("click view_shop");
        Assert.Equal((paint, light), (On("buy_mat"), On("buy_light")));
    }

    [Theory]
    [InlineData(249, false, false, false)]
    [InlineData(500, true, true, false)]
    [InlineData(750, true, true, true)]
    public void Power_up_buy_buttons_follow_the_balance(int coins, bool shield, bool magnet, bool x2)
    {
        Start(("all_coins", coins));
        Run("click view_shop");
        Assert.Equal((shield, magnet, x2), (On("buy_shield"), On("buy_magnit"), On("buy_x2")));
    }

    [Theory]
    [InlineData(12.9f, "New record: 13 m", 13.6f)]
    [InlineData(13.9f, "record: 13 m", 13.9f)]
    [InlineData(40f, "record: 40 m", 40)]
    public void Record_is_compared_in_whole_metres(float record, string shown, float saved)
    {
        Single(("rec_dict", record));
        // Dying at about 13.6 m reads as 13 m. 12.9 truncates to 12, so 13 is a new record and
        // 13.6 is saved. 13.9 truncates to 13, which ties and keeps the old record.
        Run("spawn Dead 0 10", "frames 200");
        Assert.Equal("Distance: 13 m", Text("txt_dist_over"));
        Assert.Equal(shown, Text("txt_record_over"));
        Assert.Equal(saved, UnityEngine.PlayerPrefs.GetFloat("rec_dict"), 1);
    }

    [Theory]
    [InlineData(500f, "0/1")]
    [InlineData(1500f, "0/1")]
    [InlineData(2500f, "0/2")]
    public void Power_up_cap_follows_the_record_in_menu_and_round(float record, string count)
    {
        Start(("rec_dict", record));
        Assert.Equal(count, Text("txt_magnit"));
        Run("click view_play", "click Start_singl", "frames 1");
        Assert.Equal(count, Text("txt_magnet"));
    }
}
