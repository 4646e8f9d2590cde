/*
 * Data shapes that a JSON config text is mapped onto: Root holds an array per record kind, and
 * each Stage row gives one area's settings.
 */
namespace BeadSort.Config.JO
{
    public class Root
    {
        public ColorSet[] colorSets;
        public Bead[] beads;
        public StageBg[] stageBgs;
        public Container[] containers;
        public Stage[] stages;
        public Stage[] spStages;


        public void LogAll()
        {
        }
    }



    public class Stage:SortBase
    {
        public string containerId;
        public string bgId;

        /// <summary>
        /// Rows sharing an areaIndex belong to the same container area.
        /// </summary>
        public int areaIndex;
        public string areaColorId;

        public string dropBeadId;
        public string dropBeadColorId;
        public int dropCount;
    }
}
