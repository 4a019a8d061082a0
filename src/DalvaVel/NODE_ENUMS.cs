namespace DalvaVel
{
    // What a node is and how it is browsed; VW_SINGLE and VW_MULTIPLE name the browser panels.
    public enum VIEWTYPE
    {
        DEFAULT,
        WEBSITE,
        TAILORED,
        PICTURE,
        VW_SINGLE,
        VW_MULTIPLE,
        LARGEICON = WEBSITE,
        VIEW_PICTURE = PICTURE
    }

    // Browsers in a row or column of the multiple view, counted from 1.
    public enum VIEWCOLUMNS
    {
        ONE = 1,
        TWO,
        THREE,
        FOUR,
        FIVE
    }

    public enum VIEWORIENTATION
    {
        VO_HORIZONTAL,
        VO_VERTICAL,
        // the chooser's HORIZONTAL ("Columns") previews a row of N, which DisplayHandler lays out for VO_VERTICAL
        HORIZONTAL = VO_VERTICAL,
        // the chooser's VERTICLE ("Rows") previews a column of N, which DisplayHandler lays out for VO_HORIZONTAL
        VERTICLE = VO_HORIZONTAL
    }

    // VC_NORMAL (TREE) shows a browser's control panel, VC_MINIMAL (NONE) hides it.
    public enum VIEWCHARACTER
    {
        VC_NORMAL,
        VC_MINIMAL,
        TREE = VC_NORMAL,
        NONE = VC_MINIMAL
    }

    // In the order of the collection types listed by CollectionProperties.
    public enum COLLECTIONTYPE
    {
        OBROTO_Collection,
        OBROTO_Notes,
        OBROTO_Book,
        OBROTO_Dissertation,
        OBROTO_Dossier,
        OBROTO_Magazine,
        OBROTO_Mail,
        OBROTO_ResearchPaper,
        OBROTO_Thesis,
        OBROTO_WhitePaper,
        OBROTO_PhotoAlbum,
        OBROTO_Audio,
        OBROTO_Channels,
        OBROTO_EncryptedPictures
    }

    // The last change made in a study place.
    public enum TV_INDICATION
    {
        DEFAULT,
        NEW_HEADING,
        NEW_SUB_HEADING,
        RENAME,
        COPY,
        PASTE,
        DELETE
    }

    public enum DIRECTION
    {
        fwd,
        bkd
    }
}
