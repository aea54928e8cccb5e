/*
 * Plain classes with public fields form one settings tree: the root holds login and run options
 * plus the Step03 and Step04 branches, and each branch nests item and card objects down to rows
 * made only of strings. Public fields and implicit parameterless constructors let a serializer
 * fill the whole tree without custom code.
 */
using System.Collections.Generic;

namespace sEAA
{
    //Settings of sample.xml, read by XmlSerializer in LoadSettings
    public class clNeoi2016
    {
        public string mUsername;
        public string mPassword;
        public string mBrowser;
        public string mUserInfo;
        public int mSpeed;
        public bool mEtimaElegxou;
        public bool mCloseOnComplete;
        public clAA63Step03 Step03;
        public clAA63Step04 Step04;
    }

    public class clAA63Step03
    {
        public clAA63Step03Itm02 itm02;
    }

    public class clAA63Step03Itm02
    {
        /// <summary>
        /// No initializers, so each list stays null until assigned.
        /// </summary>
        public List<clAA63Step03Itm02Card01> card01;
        public List<clAA63Step03Itm02Card02> card02;
        public List<clAA63Step03Itm02Card03> card03;
        public List<clAA63Step03Itm02Card04> card04;
    }

    //Φυτική Παραγωγή
    public class clAA63Step03Itm02Card01
    {
        /// <summary>
        /// Counts and percentages are kept as text, so no numeric format is checked here.
        /// </summary>
        public string AA, MapCode, Location, GenCode, Code, Surface, NewCaltivation,
            CaltivatedPct, Ownership, OwnershipPct, ProductionType, ProductionMethod;
    }

    //Ζωϊκή Παραγωγή
    public class clAA63Step03Itm02Card02
    {
        public string AA, FarmCode, Location, GenCode, Code, CattleCount,
            Ownership, ProductionType, ProductionMethod;
    }

    //Μελισσοκομία
    public class clAA63Step03Itm02Card03
    {
        public string AA, FarmCode, Location, CattleCount, Ownership, ProductionType, ProductionMethod;
    }

    //Σηροτροφία
    public class clAA63Step03Itm02Card04
    {
        /// <summary>
        /// Same fields as card03 but a separate type, so each keeps its own list.
        /// </summary>
        public string AA, FarmCode, Location, CattleCount, Ownership, ProductionType, ProductionMethod;
    }

    public class clAA63Step04
    {
        public clAA63Step04Itm01 itm01;
    }

    public class clAA63Step04Itm01
    {
        /// <summary>
        /// A single card object, unlike the Step03 card lists.
        /// </summary>
        public clAA63Step04Itm01Card01 card01;
    }

    //Σύντομη περιγραφή επιχειρηματικού σχεδίου
    public class clAA63Step04Itm01Card01
    {
        public string Comments3;
    }
}
