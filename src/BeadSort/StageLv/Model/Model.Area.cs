/*
 * Turns a count of received beads into a progress fraction for one area, so changes to received
 * drive the listeners of pcss.
 */
namespace BeadSort.StageLv.Model
{
public class Area
{
    //数据监听
    public IObservable<float> pcss;
    public IObservable<int> received;
    
    //配置直连
    public BeadSort.Config.Area cfg;
    public void Init(Config.Area cfg)
    {
        this.cfg = cfg;
        pcss = new Observable<float>();
        
        received = new Observable<int>();
        received.On(On_received_VC);
    }
    
    
    private void On_received_VC(int nv, int ov)
    {
        // Example: 3 received out of a total of 12 gives 0.25.
        pcss.Value = (float)nv/cfg.totleReceiveCount;
    }
}
}
