/*
 * Zone row. Setup shows the zone id and the status text that the zones screen computes from the id
 * and lock flag, and Activate passes the stored id back to that screen.
 */
using UnityEngine;

public class DCUIMapZoneItemCard : MonoBehaviour
{
    public UILabel zoneLabel;
    public UILabel zoneStatusLabel;

    protected string ZoneId;
    protected DCUIMapZonesScreen MapZonesScreen;

    public void Setup(string zoneId, bool zoneLocked, DCUIMapZonesScreen mapZonesScreen)
    {
        ZoneId = zoneId;
        MapZonesScreen = mapZonesScreen;

        zoneLabel.text = zoneId;
        zoneStatusLabel.text = mapZonesScreen.CalculateZoneStatus(zoneId, zoneLocked);
    }

    public void Activate()
    {
        MapZonesScreen.Activate(ZoneId);
    }
}
