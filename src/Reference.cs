/*
 * Holds four plain data classes whose public properties each read and write one private backing
 * field, with no validation, computation or shared state, so any value a caller assigns is
 * returned unchanged. The fields listakod and kruserid occur in three of the classes with the same
 * int type. Only kkamat uses a date and a nullable number.
 */
namespace naplodotnet {

/// <remarks/>
public class kiveszkoz {

    /// <summary>
    /// The attribute hides the backing field from debugger views, so each value appears once, under
    /// its property; this repeats for every field below.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int listakodField;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int kruseridField;

    /// <summary>
    /// As a string, eszkkod stays null until assigned, so callers reading it must handle null.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string eszkkodField;

    /// <remarks/>
    public int listakod {
        get {
            return this.listakodField;
        }
        // No range check is made, so zero, negative and duplicate ids are all stored as given.
        set {
            this.listakodField = value;
        }
    }

    /// <remarks/>
    public int kruserid {
        get {
            return this.kruseridField;
        }
        set {
            this.kruseridField = value;
        }
    }

    /// <remarks/>
    public string eszkkod {
        get {
            return this.eszkkodField;
        }
        set {
            this.eszkkodField = value;
        }
    }
}

/// <remarks/>
public class kivpartner {

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int listakodField;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int kruseridField;

    /// <summary>
    /// kivpartner has the same shape as kiveszkoz except that its third value is an int rather than
    /// a string.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int partneridField;

    /// <remarks/>
    public int listakod {
        get {
            return this.listakodField;
        }
        set {
            this.listakodField = value;
        }
    }

    /// <remarks/>
    public int kruserid {
        get {
            return this.kruseridField;
        }
        set {
            this.kruseridField = value;
        }
    }

    /// <remarks/>
    public int partnerid {
        get {
            return this.partneridField;
        }
        set {
            this.partneridField = value;
        }
    }
}

/// <remarks/>
public class kiv_kv_kh {

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int listakodField;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int kruseridField;

    /// <summary>
    /// A short holds only -32768 to 32767, so wider int values need an explicit cast before
    /// assignment.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private short fbonttipField;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int felbonttipidField;

    /// <remarks/>
    public int listakod {
        get {
            return this.listakodField;
        }
        set {
            this.listakodField = value;
        }
    }

    /// <remarks/>
    public int kruserid {
        get {
            return this.kruseridField;
        }
        set {
            this.kruseridField = value;
        }
    }

    /// <remarks/>
    public short fbonttip {
        get {
            return this.fbonttipField;
        }
        set {
            this.fbonttipField = value;
        }
    }

    /// <remarks/>
    public int felbonttipid {
        get {
            return this.felbonttipidField;
        }
        set {
            this.felbonttipidField = value;
        }
    }
}

/// <remarks/>
public class kkamat {

    /// <summary>
    /// A DateTime cannot be null, so an unset ervkezd reads as DateTime.MinValue and looks the same
    /// as one set to that value.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.DateTime ervkezdField;

    /// <summary>
    /// Being nullable, keskamat can tell "no value" (null) apart from a real 0m.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Nullable<decimal> keskamatField;

    /// <remarks/>
    public System.DateTime ervkezd {
        get {
            return this.ervkezdField;
        }
        set {
            this.ervkezdField = value;
        }
    }

    /// <remarks/>
    public System.Nullable<decimal> keskamat {
        get {
            return this.keskamatField;
        }
        // The setter accepts null as well as any decimal.
        set {
            this.keskamatField = value;
        }
    }
}
}
