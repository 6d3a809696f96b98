using UnityEngine;

public class jdiad
{
    public string linkimage;
    public string linkdownload;
    public string namegame;
    public string promotext;
    public Sprite spmyad;

    public jdiad(string li, string ld, string name, string prom)
    {
        linkimage = li;
        linkdownload = ld;
        namegame = name;
        promotext = prom;
    }
}
