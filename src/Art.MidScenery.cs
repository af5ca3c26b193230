/*
 * Paints the middle scenery layer of an area into the canvas by filling rectangles and setting
 * single pixels, with one Mid* method per area theme. Each theme method that varies builds its own
 * Random from the seed with a different multiplier and offset, and the order of its Next calls
 * fixes where every prop lands. Shared helpers (Castle, Chapel, Keep, Lancet, Window, Wall, Spire,
 * Arch) draw reusable buildings from the area's palette, taking highlights and shadows from Shade
 * and Blend. Props stand on a ground line at y=254 across a 1440-pixel width, and later draws
 * cover earlier ones, so call order sets depth.
 */
using System;
using System.Drawing;
namespace ClickerSouls {
 internal static partial class Art {
  /// <summary>
  /// Draws five tapered pier towers, then a gibbet with a cage, then wavy dotted strands, all from
  /// one Random. Five x jitters are drawn first, then the gibbet x, then two values per strand.
  /// Moving or adding a Next call shifts every later prop.
  /// </summary>
  static void MidProps(Px p,Area a,int seed){
   Random r=new Random(seed*331+19);
   Color st=Shade(a.Hill,1.45),h1=Shade(st,1.5),emb=Shade(st,0.5),flame=Shade(a.Hill,1.5);
   // Towers sit about 300 px apart. For k=2, x falls in 706..735.
   for(int k=0;k<5;k++){
    int x=106+k*300+r.Next(30);
    // square pier base
    p.Rect(x-8,242,17,12,emb);p.Rect(x-8,242,17,1,st);p.Rect(x-10,251,21,3,emb);
    // tapered tower body (34 px)
    for(int i=0;i<34;i++){int w=6+i/5;p.Rect(x-w/2,242-i,w,1,st);p.Rect(x-w/2,242-i,1,1,h1);p.Rect(x+w/2-1,242-i,1,1,emb);}
    // Four dark bands at y=226, 230, 234 and 238 cross the upper tower body.
    for(int i=0;i<4;i++)p.Rect(x-4,226+i*4,8,1,emb);
    // small top with flared eaves
    p.Rect(x-3,202,7,8,st);p.Rect(x-3,202,7,1,h1);
    // A dark opening in the top block, using the castle tone rather than the stone tone.
    p.Rect(x-2,206,5,4,Shade(a.Castle,0.7));
    // Eaves run 22 rows down from y=210 on both sides of the top block. Width shrinks from 9 at
    // q=0 to (int)(9*0.25)=2 at q=21. Every fourth row is dark, and the right side is shaded 0.8
    // so the left reads as lit.
    for(int q=0;q<22;q++){double t=q/21.0;int w=(int)(9*(1-t*0.75));int y=210+q;p.Rect(x-4-w,y,w,1,q%4==0?emb:st);p.Rect(x+4,y,w,1,q%4==0?emb:Shade(st,0.8));}
    // A lit stripe just outside the widest left eave.
    p.Rect(x-13,210,2,12,h1);
   }
   // gibbet with hanging cage
   int fx=250+r.Next(120);
   // The 78-px post runs from y=176 down to the ground at 254, with a 26-px crossbeam at its top.
   p.Rect(fx,176,3,78,flame);p.Rect(fx,176,1,78,Shade(flame,1.4));p.Rect(fx,176,26,3,flame);
   // Chain links at y=179, 182, 185 and 188 lead down to the cage top at 190.
   for(int i=0;i<10;i+=3)p.Rect(fx+24,179+i,2,2,flame);
   // Cage top and bottom rails are 22 px apart.
   int cage=190;p.Rect(fx+18,cage,15,2,flame);p.Rect(fx+18,cage+22,15,2,flame);
   // Five bars 3 px apart span the 15-px cage, at offsets 0 to 12.
   for(int i=0;i<5;i++){p.Rect(fx+18+i*3,cage,1,22,flame);}
   // A figure inside the cage, lightened from the castle and body colors.
   p.Rect(fx+21,cage+6,9,12,Shade(a.Castle,1.4));p.Rect(fx+22,cage+8,3,3,Shade(a.Body,1.4));
   // Each strand starts at a random x, is 20 to 79 px long, is dotted every 3 px and sways at most
   // two pixels. The loop index t shifts the sine phase, so strands wave out of step.
   for(int t=0;t<16;t++){int cx=r.Next(TileW);for(int g=20+r.Next(60),i=0;i<g;i+=3){int sw=(int)(Math.Sin(i*0.08+t)*2);p.Rect(cx+sw,150+i,2,2,flame);}}
  }
  /// <summary>
  /// Buildings sit at fixed x positions, and only graves and trees read the seed, each with its own
  /// offset. Trees are drawn last, so they overlap walls and arches.
  /// </summary>
  static void MidGraveyard(Px p,Area a,int seed){
   Castle(p,a,214);Chapel(p,a,960);Arch(p,a,40);Arch(p,a,800);Arch(p,a,1300);
   Wall(p,a,130,70);Wall(p,a,700,84);Wall(p,a,1120,92);
   Graves(p,a,580,seed);Graves(p,a,1180,seed+5);
   DeadTree(p,a,176,Horizon,seed);DeadTree(p,a,560,248,seed+7);DeadTree(p,a,748,246,seed+3);DeadTree(p,a,900,Horizon,seed+11);DeadTree(p,a,1268,248,seed+13);DeadTree(p,a,1420,246,seed+17);
  }
  static void MidRamparts(Px p,Area a,int seed){
   // This Random only jitters the banners.
   var r=new Random(seed*53+17);Color s=Shade(a.Castle,1.5),h1=Shade(s,1.6),emb=Shade(s,0.55);
   // The wall band fills y=196 to 254.
   p.Rect(0,196,TileW,58,s);p.Rect(0,196,TileW,2,h1);
   // Merlons are 8 px wide every 12 px, with a 4-px shadowed gap between them.
   for(int x=0;x<TileW;x+=12){p.Rect(x,188,8,9,s);p.Rect(x,188,8,1,h1);p.Rect(x+8,190,4,7,emb);}
   // Mortar courses run every 9 rows from 206. Vertical joints every 22 px shift by 11 on
   // alternate courses through y/9%2, so y=206 gives offset 0 and 215 gives offset 11.
   for(int y=206;y<254;y+=9){p.Rect(0,y,TileW,1,emb);for(int x=(y/9%2)*11;x<TileW;x+=22)p.Rect(x,y,1,9,Shade(s,0.78));}
   // rear towers
   Color rear=Shade(a.Castle,0.9);
   // Seven rear towers 208 px apart, alternating 110 and 140 px tall. They end at y=196, so they
   // rise behind the wall top without covering it. Each gets crenels, a spire and four windows in
   // two rows.
   for(int k=0;k<7;k++){int x=90+k*208;int h=110+(k%2)*30;p.Rect(x,196-h,62,h,rear);p.Rect(x,196-h,2,h,Shade(rear,2.2));for(int i=0;i<62;i+=11)p.Rect(x+i,188-h,7,9,rear);Spire(p,x+20,188-h,22,30,Shade(rear,0.7));for(int i=0;i<4;i++)Window(p,x+12+(i%2)*30,210-h+(i/2)*34,a.Light);}
   // Nine front towers 162 px apart, with heights cycling 106, 128, 150 by k%3. They stand on the
   // ground, so they overlap the wall band.
   for(int k=0;k<9;k++){int x=40+k*162;int h=106+(k%3)*22;p.Rect(x,254-h,34,h,s);p.Rect(x,254-h,3,h,h1);p.Rect(x+31,254-h,3,h,emb);for(int i=0;i<34;i+=10){p.Rect(x+i,246-h,7,9,s);p.Rect(x+i,246-h,7,1,h1);}
    // Each front tower gets a spire, three windows and a brazier on top. The flame is five pixels
    // with alpha falling 200, 170, 140, 110, 80. A diamond glow of alpha 40-4*(|dx|+|dy|) is
    // clamped at 0, so it vanishes at Manhattan distance 10.
    Spire(p,x+2,246-h,30,26,Shade(a.Castle,0.8));Window(p,x+10,282-h,a.Light);Window(p,x+23,282-h,a.Light);Window(p,x+16,312-h,a.Light);p.Rect(x+14,240-h,6,4,Shade(s,0.6));for(int i=0;i<5;i++)p.Over(x+15+(i%3),236-h+i,Color.FromArgb(200-i*30,a.Light));for(int dx=-7;dx<=7;dx++)for(int dy=-7;dy<=7;dy++)p.Over(x+17+dx,238-h+dy,Color.FromArgb(Math.Max(0,40-(Math.Abs(dx)+Math.Abs(dy))*4),a.Light));}
   // central gate
   int gx=292;p.Rect(gx-4,206,44,48,Shade(s,0.7));
   // The gate opening is 36 px wide. Its top follows a half sine, 216 at the edges and about 200
   // mid-span, and is filled down to the ground with Set.
   for(int i=0;i<36;i++){double t=i/35.0;int cap=(int)(216-Math.Sin(t*Math.PI)*16);for(int y=cap;y<254;y++)p.Set(gx+i,y,Color.FromArgb(16,12,14));}
   // Portcullis bars every 5 px are drawn after the opening so they lie on top of it.
   for(int i=0;i<36;i+=5)p.Rect(gx+i,202,2,52,Shade(s,1.2));
   for(int y=206;y<254;y+=8)p.Rect(gx,y,36,1,Shade(s,1.2));
   // hanging banners
   for(int i=0;i<15;i++){int x=96+i*92+r.Next(10);for(int j=0;j<30;j++){int w=11-(j>24?j-24:0);Color g=j%8==3?Shade(a.Accent,0.65):a.Accent;p.Rect(x,202+j,w,1,Color.FromArgb(220,g));}p.Rect(x-1,200,13,2,Shade(s,1.3));}
  }
  /// <summary>
  /// Draws a row of arcade piers joined by arcs, then gabled tombs with glowing doors, then hanging
  /// roots.
  /// </summary>
  static void MidCrypt(Px p,Area a,int seed){
   var r=new Random(seed*67+3);Color s=Shade(a.Castle,2.0),h1=Shade(s,1.5),emb=Shade(s,0.5);
   // arcades: piers with arched tops
   for(int i=0;i<20;i++){int x=i*72+12;int h=74-(i%3)*6;p.Rect(x,254-h,13,h,s);p.Rect(x,254-h,3,h,h1);p.Rect(x+10,254-h,3,h,emb);p.Rect(x-3,254-h-6,19,6,s);p.Rect(x-3,254-h-6,19,1,h1);p.Rect(x-3,Horizon,19,4,emb);for(int t=0;t<60;t++){double u=t/59.0;int cy=(int)(254-h-6-Math.Sin(u*Math.PI)*15);p.Rect(x+13+t,cy,2,5,Shade(s,0.8));}}
   // tombs with pitched roofs
   for(int k=0;k<9;k++){int x=40+k*158+r.Next(20);p.Rect(x,206,46,48,Shade(s,0.7));p.Rect(x,206,46,2,Shade(s,1.1));
    // The gable runs from x-4 to x+50 with its apex 22 px above the roofline at x+23. The door
    // below is 12 by 28.
    Tri3(p,x-4,206,x+50,206,x+23,184,Shade(s,0.6));p.Rect(x+17,226,12,28,Shade(a.Castle,0.6));
    // Door glow fades from alpha 70 by 5 per row, down to 15 on the twelfth row.
    for(int i=0;i<12;i++)p.Over(x+17,226+i,Color.FromArgb(70-i*5,a.Accent));}
   // hanging pale roots
   for(int i=0;i<70;i++){int x=r.Next(TileW);int h=12+r.Next(40);Color c=Shade(a.Hill,1.5);for(int y=0;y<h;y++)p.Rect(x+(int)(Math.Sin(y*0.22)*2),150+y,1,1,c);}
  }
  static void MidMarsh(Px p,Area a,int seed){
   var r=new Random(seed*89+11);Color tree=Shade(a.Hill,2.6),g2=Shade(a.Castle,3.2);
   // chapel with arched door and cross
   p.Rect(150,194,54,60,g2);p.Rect(150,194,2,60,Shade(g2,1.6));Tri3(p,144,196,210,196,177,168,Shade(g2,0.7));
   // The door arch is 18 px wide, with a top from 228 at the edges to 214 mid-span. Accent tint is
   // weighted 0.35 at the top and loses 1/70 per row, so 14 rows down it is 0.15 and about 25 rows
   // down it reaches 0.
   for(int i=0;i<18;i++){double t=i/17.0;int cap=(int)(228-Math.Sin(t*Math.PI)*14);for(int y=cap;y<254;y++)p.Set(168+i,y,Blend(Color.FromArgb(10,16,12),a.Accent,Math.Max(0,.35-(y-cap)/70.0)));}
   // A cross at the gable peak.
   p.Rect(174,176,3,16,Shade(g2,1.2));p.Rect(170,180,11,3,Shade(g2,1.2));
   // Five dark slots 11 px apart along the chapel base.
   for(int i=0;i<5;i++)p.Rect(154+i*11,240,6,14,Shade(g2,0.55));
   // stumps
   for(int i=0;i<20;i++){int x=r.Next(TileW);int h=10+r.Next(26);p.Rect(x,254-h,3,h,Shade(tree,0.7));p.Rect(x,254-h,1,h,tree);p.Rect(x-1,254-h-2,5,2,Shade(tree,0.5));}
   // twisted thorny stalks
   for(int i=0;i<32;i++){int x=r.Next(TileW);int h=26+r.Next(44);for(int y=0;y<h;y++){int w=y<h*0.3?5:3;int wob=(int)(Math.Sin(y*0.06+i)*4);p.Rect(x+wob,252-y,w,1,tree);}
   // Still inside the stalk loop, using its x and h. This adds a cap and four thorn branches
   // alternating left and right, starting 50 to 90 percent up the stalk. Each branch is 6 to 19
   // pixels long, rises half a pixel per step and bends down after its midpoint.
   p.Rect(x-3,252-h,9,3,Shade(tree,0.7));for(int k=0;k<4;k++){int d=k%2==0?-1:1;int sy=252-(int)(h*(0.5+r.NextDouble()*0.4));for(int n=6+r.Next(14),j=0;j<n;j++)p.Rect(x+2+d*j,sy-j/2+(j>n/2?j/3:0),1,1,tree);}}
   // dark hanging streaks
   for(int i=0;i<105;i++){int x=r.Next(TileW);int w=8+r.Next(24);Color c=Shade(a.Body,0.55);for(int t=0;t<w;t++)p.Rect(x,196+t,1,1,Color.FromArgb(190,c));}
   // bridge arch
   int b=380;for(int i=0;i<90;i++){int cap=246-(int)(Math.Sin(i/89.0*Math.PI)*10);p.Rect(b+i,cap,1,3,Shade(tree,0.8));if(i%9==0)p.Rect(b+i,cap-10,1,10,Shade(tree,0.6));}
  }
  /// <summary>
  /// Draws ice cones, leaning snow wisps and two broken towers joined by a fallen arc.
  /// </summary>
  static void MidFrost(Px p,Area a,int seed){
   var r=new Random(seed*97+5);Color ice=Shade(a.Hill,1.25),snow=Blend(a.Accent,Color.White,.35);
   // ice cones (taller than wide)
   for(int k=0;k<38;k++){int x=r.Next(TileW);int h=42+r.Next(30);int y0=Horizon+2;
    // An 8-px stem under each cone, so the cone base sits 8 px above Horizon+2.
    p.Rect(x,y0-8,3,8,Shade(ice,0.6));
    // Width is 16*(1-t)*(1-0.3t)+1, so 17 at the base, 7 halfway up and 1 at the tip, centered on
    // x+1. Two of every nine rows are lighter, and every eleventh row gets a snow band.
    for(int i=0;i<h;i++){double t=(double)i/h;int w=(int)(16*(1-t)*(1-t*0.3))+1;Color c=i%9<2?Shade(ice,1.25):ice;p.Rect(x+1-w/2,y0-8-i,w,1,c);if(i%11==0)p.Rect(x+1-w/2,y0-8-i,w,1,Shade(snow,0.7));}}
   // leaning snow wisps
   for(int k=0;k<28;k++){int x=r.Next(TileW);int h=20+r.Next(38);int w=5+r.Next(7);
    // Width narrows from w toward 0 and is clamped to 1. The wisp leans one pixel right every 6
    // rows, and rows wider than 2 get a bright left pixel.
    for(int i=0;i<h;i++){int wid=(int)(w*(1-(double)i/h));int wob=i/6;p.Rect(x+wob,254-i,Math.Max(1,wid),1,Color.FromArgb(210,snow));if(wid>2)p.Rect(x+wob,254-i,1,1,Color.FromArgb(230,Blend(snow,Color.White,.6)));}}
   // shattered towers
   Color ct=Shade(a.Castle,2.2);
   p.Rect(120,190,12,64,ct);p.Rect(120,190,2,64,Shade(ct,1.5));
   p.Rect(178,202,12,52,ct);p.Rect(178,202,2,52,Shade(ct,1.5));
   // 46 arc columns fill the gap from the first tower's right edge at 132 to the second at 178,
   // peaking 12 px above 188.
   for(int i=0;i<46;i++){double t=i/45.0;p.Rect(132+i,(int)(188-Math.Sin(t*Math.PI)*12),2,6,ct);}
  }
  /// <summary>
  /// Draws a fixed cathedral: nave, twin towers, rose window, arched doorway, side pillars and low
  /// walls. It never calls Random.
  /// </summary>
  static void MidCathedral(Px p,Area a,int seed){
   Color st=Shade(a.Castle,2.4),hi=Shade(st,1.6),emb=Shade(st,0.5),og=a.Accent;
   // The nave block spans y=120 to 254, with lit top and left edges and a dark right edge.
   int bx=210;p.Rect(bx,120,118,134,st);p.Rect(bx,120,118,2,hi);p.Rect(bx,120,3,134,hi);p.Rect(bx+115,120,3,134,emb);
   // twin towers with windows
   for(int k=0;k<2;k++){int x=bx-22+k*140;p.Rect(x,86,26,168,st);p.Rect(x,86,3,168,hi);p.Rect(x+23,86,3,168,emb);Spire(p,x-3,86,32,46,Shade(a.Castle,3.0));
    // Three windows step 7 px right and 30 px down, so they run diagonally across the 26-px tower.
    for(int j=0;j<3;j++)Window(p,x+6+j*7,122+j*30,og);}
   // rose window with glow ring
   int cx=bx+59,cy=168;
   // Disc of radius 22 with alpha 230-6d, giving 98 at the rim. Angle from Atan2 picks pale or
   // accent sectors.
   for(int dy=-22;dy<=22;dy++)for(int dx=-22;dx<=22;dx++){double d=Math.Sqrt(dx*dx+dy*dy);if(d>22)continue;int v=(int)(230-d*6);Color c=(int)(Math.Atan2(dy,dx)*3/Math.PI)%2==0?Blend(og,Color.FromArgb(255,240,190),.4):og;p.Over(cx+dx,cy+dy,Color.FromArgb(Math.Max(30,v),c));}
   // Eight spokes at 45-degree steps, each 22 px long, drawn over the disc.
   for(int k=0;k<8;k++){double a2=k*Math.PI/4;for(int t=0;t<22;t++)p.Over(cx+(int)(Math.Cos(a2)*t),cy+(int)(Math.Sin(a2)*t),Shade(st,0.6));}
   // The glow ring runs from radius 22 to 34 with alpha 60*(1-(d-22)/12), so 30 at d=28.
   for(int dy=-34;dy<=34;dy++)for(int dx=-34;dx<=34;dx++){double d=Math.Sqrt(dx*dx+dy*dy);if(d<=22||d>34)continue;p.Over(cx+dx,cy+dy,Color.FromArgb((int)(60*(1-(d-22)/12)),og));}
   // tall arched doorway
   for(int i=0;i<34;i++){double t=i/33.0;int cap=(int)(214-Math.Sin(t*Math.PI)*22);for(int y=cap;y<254;y++)p.Set(bx+42+i,y,Blend(Color.FromArgb(18,10,8),og,Math.Max(0,.5-(y-cap)/90.0)));}
   // Five pillars 34 px apart stand left of the nave.
   for(int i=0;i<5;i++){int x=20+i*34;p.Rect(x,206,9,48,Shade(st,0.8));p.Rect(x,206,2,48,Shade(st,1.2));}
   // low wall segments
   for(int i=0;i<3;i++){int x=400+i*74;p.Rect(x,240,52,12,Shade(st,0.75));p.Rect(x,240,52,2,Shade(st,1.15));for(int j=0;j<52;j+=13)p.Rect(x+j,240,1,12,emb);}
  }
  /// <summary>
  /// Draws nested rib arches, skull heaps and slanted stakes, all from one Random.
  /// </summary>
  static void MidBones(Px p,Area a,int seed){
   var r=new Random(seed*113+9);Color b=Shade(a.Body,1.15),d=Shade(b,0.66);
   // giant rib arches on stubby piers
   for(int k=0;k<9;k++){int x=30+k*162+r.Next(24);int span=70+r.Next(34);int h=62+r.Next(26);
    // Stub piers at both ends of the span.
    p.Rect(x-2,244,6,12,d);p.Rect(x+span,244,6,12,d);
    // Each inner arch is inset 5 px per side and drawn 7 px lower. For h=62 the heights are 62,
    // 55, 48, 41, 34 and 27, and only the outermost uses the lighter bone color.
    for(int i=0;i<6;i++){int cap=i*5;int nh=h-i*7;if(nh<14)break;for(int j=0;j<=span-cap*2;j++){double t=(double)j/Math.Max(1,span-cap*2);int y=254-(int)(Math.Sin(t*Math.PI)*nh);p.Rect(x+cap+j,y,2,3,i==0?b:d);}}}
   // skull heaps
   for(int i=0;i<60;i++){int x=r.Next(TileW);int y=238+r.Next(14);int s=4+r.Next(4);p.Rect(x,y,s,s,b);p.Rect(x+1,y+1,1,2,Shade(a.GroundBot,0.6));p.Rect(x+s-2,y+1,1,2,Shade(a.GroundBot,0.6));p.Rect(x,y+s,s,1,d);}
   // leaning stakes with bone tips
   for(int i=0;i<24;i++){int x=r.Next(TileW);int h=26+r.Next(28);int slant=(r.Next(3)-1);for(int k=0;k<h;k++)p.Rect(x+k*slant/8,254-k,1,1,d);Tri3(p,x-2,254-h,x+3,254-h,x,254-h-8,b);}
  }
  /// <summary>
  /// Draws random glowing slabs, then dotted wavy strands hanging from y=40.
  /// </summary>
  static void MidAbyss(Px p,Area a,int seed){
   var r=new Random(seed*131+21);Color flame=Shade(a.Castle,5);
   // Each slab has a lit left column and top row, plus four accent cracks at random points inside
   // it.
   for(int k=0;k<16;k++){int x=r.Next(TileW);int y=130+r.Next(90);int w=12+r.Next(20);int h=40+r.Next(70);p.Rect(x,y,w,h,flame);p.Rect(x,y,2,h,Blend(flame,a.Accent,.4));p.Rect(x,y,w,1,Blend(flame,a.Accent,.5));for(int i=0;i<4;i++)p.Rect(x+r.Next(w),y+r.Next(h),1,2+r.Next(6),Color.FromArgb(150,a.Accent));}
   // 28 strands, each 40 to 159 px long, dotted every 3 px and swaying up to 3 px.
   for(int i=0;i<28;i++){int x=r.Next(TileW);for(int j=40+r.Next(120),k=0;k<j;k+=3){int s=(int)(Math.Sin(k*0.09+i)*3);p.Rect(x+s,40+k,2,2,Shade(flame,1.5));}}
  }
  /// <summary>
  /// Draws a 330-px curtain wall with seven keeps. Outer keeps are lowest, and they grow taller
  /// toward the central hall at ox+116, which is drawn last so it covers its neighbours. A rose
  /// window and a great door are added on top.
  /// </summary>
  static void Castle(Px p,Area a,int ox){
   Color s=a.Castle, hi=Shade(s,3.0), lo=Shade(s,.45), emb=Shade(s,1.7), win=a.Light;
   p.Rect(ox,214,330,40,s);p.Rect(ox,214,330,2,hi);
   // Merlons are 10 px wide every 15 px.
   for(int i=0;i<330;i+=15){p.Rect(ox+i,206,10,9,s);p.Rect(ox+i,206,10,1,hi);}
   // Mortar courses every 11 rows from 224.
   for(int y=224;y<254;y+=11)p.Rect(ox,y,330,1,Shade(s,.7));
   Keep(p,s,hi,lo,emb,win,ox-8,26,182,254,48,false);
   Keep(p,s,hi,lo,emb,win,ox+312,26,176,254,46,false);
   Keep(p,s,hi,lo,emb,win,ox+28,30,150,254,58,false);
   Keep(p,s,hi,lo,emb,win,ox+274,30,144,254,56,false);
   Keep(p,s,hi,lo,emb,win,ox+72,34,106,254,66,false);
   Keep(p,s,hi,lo,emb,win,ox+226,34,100,254,64,false);
   // Passing true gives the hall taller lancets, 24 rather than 17.
   Keep(p,s,hi,lo,emb,win,ox+116,90,74,254,84,true);
   // rose window: pixel disc
   int cx=ox+161,cy=138;
   // Disc of radius 20 centered on the hall's middle, with alpha 220-8d, giving 60 at the rim.
   for(int dy=-20;dy<=20;dy++)for(int dx=-20;dx<=20;dx++){double d=Math.Sqrt(dx*dx+dy*dy);if(d>20)continue;p.Over(cx+dx,cy+dy,Color.FromArgb((int)Math.Max(40,220-d*8),win));}
   // Spokes use Set in the dark tone, replacing the disc pixels beneath them.
   for(int k=0;k<8;k++){double a2=k*Math.PI/4;for(int t=0;t<20;t++)p.Set(cx+(int)(Math.Cos(a2)*t),cy+(int)(Math.Sin(a2)*t),lo);}
   // The halo ring runs from radius 20 to 32 with alpha falling from 70 to 0.
   for(int dy=-32;dy<=32;dy++)for(int dx=-32;dx<=32;dx++){double d=Math.Sqrt(dx*dx+dy*dy);if(d<=20||d>32)continue;p.Over(cx+dx,cy+dy,Color.FromArgb((int)(70*(1-(d-20)/12)),win));}
   // great door: arch
   for(int i=0;i<34;i++){double t=i/33.0;int cap=(int)(224-Math.Sin(t*Math.PI)*24);for(int y=cap;y<254;y++)p.Set(ox+144+i,y,Blend(Color.FromArgb(8,5,12),win,Math.Max(0,.4-(y-cap)/80.0)));}
   // Door bars every 6 px, drawn over the arch.
   for(int i=0;i<34;i+=6)p.Rect(ox+144+i,200,2,54,Shade(s,1.5));
  }
  /// <summary>
  /// Draws a chapel: a 96-px nave, a gable, four lancets, a bell keep at ox+74 and a crenellated
  /// annex to its left.
  /// </summary>
  static void Chapel(Px p,Area a,int ox){
   Color s=a.Castle,hi=Shade(s,2.8),lo=Shade(s,.45),emb=Shade(s,1.6),win=a.Light;
   p.Rect(ox,196,96,58,s);p.Rect(ox,196,96,2,hi);
   // The gable apex sits 46 px above its base at ox+48.
   Tri3(p,ox-8,198,ox+104,198,ox+48,152,emb);
   for(int i=0;i<4;i++)Lancet(p,ox+16+i*20,212,6,20,win);
   Keep(p,s,hi,lo,emb,win,ox+74,26,124,254,50,false);
   p.Rect(ox-26,232,24,22,s);p.Rect(ox-26,232,24,1,hi);
   // Annex merlons alternate 4 px higher.
   for(int i=0;i<5;i++)p.Rect(ox-26+i*5,226-(i%2)*4,4,8,s);
  }
  /// <summary>
  /// Draws one tower from top to baseY: shaded body, cornice, tapered spire with finial, optional
  /// side turrets and rows of lancets.
  /// </summary>
  static void Keep(Px p,Color c,Color lit,Color dark,Color roof,Color win,int x,int w,int top,int baseY,int spire,bool hall){
   p.Rect(x,top,w,baseY-top,c);p.Rect(x,top,2,baseY-top,lit);p.Rect(x+w-2,top,2,baseY-top,dark);
   // Courses every 14 rows starting 13 below the top.
   for(int y=top+13;y<baseY;y+=14)p.Rect(x,y,w,1,Shade(c,.66));
   p.Rect(x-3,top-2,w+6,4,c);p.Rect(x-3,top-2,w+6,1,lit);
   int baseW=w+6;
   // The spire narrows linearly from baseW to at least 1 over spire rows, centered on the cornice.
   // Its left third is lighter and every ninth row is darker. With w=26 and spire=48, row 24 is 16
   // px wide.
   for(int i=0;i<spire;i++){int width=(int)(baseW*(1-(double)i/spire));if(width<1)width=1;int xx=x-3+(baseW-width)/2;p.Rect(xx,top-2-i,width,1,roof);p.Rect(xx,top-2-i,Math.Max(1,width/3),1,Shade(roof,2.1));if(i%9==0)p.Rect(xx,top-2-i,width,1,Shade(roof,.6));}
   p.Rect(x+w/2,top-spire-10,1,11,Shade(roof,2.4));p.Rect(x+w/2-2,top-spire-7,5,1,Shade(roof,2.4));
   // Only spires taller than 26 rows get two 5-px flanking turrets, each with a 12-row cap.
   if(spire>26){for(int k=0;k<2;k++){int tx=k==0?x-5:x+w+1;p.Rect(tx,top+6,5,26,c);p.Rect(tx,top+6,1,26,lit);for(int i=0;i<12;i++){int width=(int)(7*(1-i/12.0));p.Rect(tx-1+(7-width)/2,top+5-i,Math.Max(1,width),1,roof);}}}
   // windows
   int n=Math.Max(1,(w-6)/20);int sx=n*20-8;
   // Rows step 38 px from top+24 while a row starts more than 20 px above baseY. For top=74 this
   // gives rows at 98, 136, 174 and 212.
   for(int row=0;top+24+row*38<baseY-20;row++)for(int i=0;i<n;i++)Lancet(p,x+(w-sx)/2+i*20,top+24+row*38,6,hall?24:17,win);
  }
  /// <summary>
  /// Draws a soft halo, then a pointed pane, then a sill.
  /// </summary>
  static void Lancet(Px p,int x,int y,int w,int h,Color win){
   // Distance from (x,y) weights x by 1.5 and y by 0.45, so the halo is taller than wide. Its
   // alpha falls from 60 to 0 at d=11.
   for(int yy=-11;yy<=h+11;yy++)for(int xx=-10;xx<=w+10;xx++){double d=Math.Sqrt(xx*xx*1.5+yy*yy*.45);int v=(int)(60*Math.Max(0,1-d/11));if(v>0)p.Over(x+xx,y+yy,Color.FromArgb(v,win));}
   // Rows widen 1, 3, 5 until they reach w, forming the pointed top. For w=6 the fourth row is 6
   // wide.
   for(int yy=0;yy<h;yy++){int w2=yy*2<w?yy*2+1:w;p.Rect(x+(w-w2)/2,y+yy,w2,1,Color.FromArgb(235,win));}
   p.Rect(x,y+h,w,1,Color.FromArgb(130,win));
  }
  static void Window(Px p,int x,int y,Color win){Lancet(p,x,y,4,10,win);}
  /// <summary>
  /// The wall fills y=232 to 254, with 4-px merlons every 8 px and dark slits every 17 px starting
  /// 5 px in.
  /// </summary>
  static void Wall(Px p,Area a,int x0,int w){
   Color s=Shade(a.Castle,1.35);p.Rect(x0,232,w,22,s);p.Rect(x0,232,w,1,Shade(s,1.7));
   for(int i=0;i<w;i+=8)p.Rect(x0+i,227,4,6,s);
   for(int i=5;i<w-4;i+=17)p.Rect(x0+i,240,2,6,Shade(s,.45));
  }
  static void Block(Px p,int x,int y,int w,int h,Color c,Color lit){
   // Lit left two columns and a darker right two columns, with courses every 11 rows from y+8.
   p.Rect(x,y,w,h,c);p.Rect(x,y,2,h,lit);p.Rect(x+w-2,y,2,h,Shade(c,.6));
   for(int j=y+8;j<y+h;j+=11)p.Rect(x,j,w,1,Shade(c,.72));
  }
  /// <summary>
  /// Merlons are 5 px wide every 8 px.
  /// </summary>
  static void Crenels(Px p,int x,int y,int w,Color c){for(int i=0;i<w;i+=8)p.Rect(x+i,y,5,7,c);}
  /// <summary>
  /// Each row shrinks linearly from w, is centered and is kept at least 1 px wide.
  /// </summary>
  static void Spire(Px p,int x,int y,int w,int h,Color c){for(int i=0;i<h;i++){int width=(int)(w*(1-(double)i/h));p.Rect(x+(w-width)/2,y-i,Math.Max(1,width),1,c);}}
  static void Arch(Px p,Area a,int ox){
   // Stone color is blended from castle toward hill.
   Color s=Blend(a.Castle,a.Hill,.45);Color hi=Shade(s,1.5);
   // ruined arch: two piers under a curved top
   p.Rect(ox,190,10,66,s);p.Rect(ox,190,2,66,hi);
   // The right pier is 10 px shorter than the left.
   p.Rect(ox+46,200,10,56,s);p.Rect(ox+46,200,2,56,hi);
   // The arc covers 22 columns from ox+4 and peaks 12 px above 186. It ends well short of the
   // right pier at ox+46.
   for(int t=0;t<22;t++){double u=t/21.0;int y=(int)(186-Math.Sin(u*Math.PI)*12);p.Rect(ox+4+t,y,3,6,s);}
   // A rubble block near the right pier.
   p.Rect(ox+30,244,14,12,Shade(s,.8));
  }
 }
}
