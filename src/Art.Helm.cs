/*
 * Draws one helmet onto a Graphics in the character's local coordinates, with a different design
 * for each tier returned by TierOf. The drawing is scaled around the neck line, and every x
 * coordinate is shifted by one sway offset so the whole helm leans and turns as a unit. A tier
 * switch paints the shell, visor and ornaments. A mane crest is then added for the middle tiers, a
 * clipped glow is laid into the visor slit, and a two-tone outline is stroked over the shell.
 * Later layers cover earlier ones, so the order of these steps sets what shows on top.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace ClickerSouls {
internal static partial class Art {
  static void DrawHelm(Graphics g, Kit k, Item it, Color c, float lean, float turn) {
    // Cases 0 to 6 pick a design, and any other value falls to the default horned design.
    int t = TierOf(it);                                   // 0 leather ... 7 horn
    // Horizontal sway added to every x coordinate; for example lean 2 and turn 1 give b = 2,
    // shifting the whole helm two units right.
    float b = lean * .5f + turn;
    // The helm is drawn a little smaller, scaled about the neck (NeckY).
    var gs = g.Save();
    g.TranslateTransform(0, NeckY);
    g.ScaleTransform(HeadScale, HeadScale);
    g.TranslateTransform(0, -NeckY);
    Color hi = Lit(k, Tone(c, 2)), trim = k.Trim;
    // Stays 0 for tier 0, so the visor glow further down is skipped for the hood.
    float visorGlow = 0f;                                  // the visor lets the fire show through
    // nape: one shade darker
    R(g, Tone(c, -3), -4f + b * .5f, -70f, 8f, 5f);
    switch (t) {
      case 0: // 0 leather: stitched hood, studded bands, leather brow plate
        Poly(g, Tone(k.Leather, -2), new PointF[] { new PointF(-9f + b, -67f), new PointF(-8f + b, -78f), new PointF(2f + b, -83f), new PointF(10f + b, -76f), new PointF(10f + b, -67f) });
        Poly(g, Tone(k.Leather, 0),  new PointF[] { new PointF(-8f + b, -68f), new PointF(-7f + b, -77f), new PointF(2f + b, -81.5f), new PointF(9f + b, -75f), new PointF(9f + b, -68f) });
        R(g, Tone(k.Leather, 2), -7f + b, -78f, 9f, 1.4f);
        R(g, Dark, 1f + b, -75f, 9f, 5f);                  // brow plate over the face
        R(g, Color.FromArgb(70, k.Ember), 2f + b, -74f, 7f, 3f);
        // nape tail
        Poly(g, Tone(k.Leather, -3), new PointF[] { new PointF(-9f + b, -68f), new PointF(-13f + b, -58f), new PointF(-5f + b, -60f), new PointF(-7f + b, -68f) });
        // Three studs step 4 right and 1 down: x = -6, -2, 2 (plus b) at y = -77, -76, -75.
        for (int i = 0; i < 3; i++) R(g, Tone(k.Leather, -3), -6f + b + i * 4, -77 + i, 1.2f, 10f);
        break;
      case 1: // 1 brass: dome + rivets
        Poly(g, Tone(c, -3), new PointF[] { new PointF(-9f + b, -67f), new PointF(-8f + b, -78f), new PointF(1f + b, -84f), new PointF(10f + b, -77f), new PointF(10f + b, -67f) });
        Poly(g, c,           new PointF[] { new PointF(-8f + b, -68f), new PointF(-7f + b, -77.5f), new PointF(1f + b, -83f), new PointF(9f + b, -76.5f), new PointF(9f + b, -68f) });
        Barrel(g, c, -8f + b, -78f, 18f, 5f);
        R(g, hi, -7f + b, -79f, 9f, 1.4f);
        Trim(g, Tone(c, -1), -9f + b, -72f, 19f, 2.2f);
        RivetRow(g, c, -7f + b, -71.2f, 15f, 5, false);
        R(g, Dark, 0f + b, -70f, 10f, 5f);
        R(g, Tone(c, 1), 3.5f + b, -71f, 2f, 9f);
        R(g, Tone(c, 3), 3.5f + b, -71f, .5f, 9f);
        Wear(g, c, -6f + b, -78f, 14f, 8f, 17, 4);
        visorGlow = 1f; break;
      case 2: // 2 silvered: steel, pierced visor
        Steel(g, c, -8.5f + b, -82f, 18f, 16f);
        Barrel(g, Tone(c, 1), -8.5f + b, -82f, 18f, 5f);
        R(g, Tone(c, 3), -8.5f + b, -82f, 18f, .5f);
        R(g, Tone(c, -4), -8.5f + b, -66.6f, 18f, .5f);
        Engrave(g, c, -5f + b, -76f, 15f, 2.6f);
        // This slit rectangle must match case 2 of the slit switch below, or the glow will miss
        // the opening.
        R(g, Dark, -5f + b, -76f, 15f, 2.6f);              // pierced visor
        R(g, Tone(c, 2), 2f + b, -80f, 2.4f, 13f);
        R(g, Tone(c, 3), 2f + b, -80f, .5f, 13f);
        R(g, Tone(c, 2), -5f + b, -77.4f, 15f, .5f);
        // Five holes 2.2 apart, from x = .5 + b to 9.3 + b.
        for (int i = 0; i < 5; i++) R(g, Dark, .5f + b + i * 2.2f, -71.5f, 1.2f, 1.8f); // rows of holes
        RivetRow(g, c, -7f + b, -80f, 3f, 2, true);
        Wear(g, c, -7f + b, -80f, 16f, 12f, 29, 5);
        visorGlow = 1f; break;
      case 3: // 3: cheek guard + side plumes
        // The outer shell reaches down to NeckY, forming the cheek guard.
        Poly(g, Tone(c, -3), new PointF[] { new PointF(-10f + b, NeckY), new PointF(-9f + b, -78f), new PointF(0f + b, -85f), new PointF(9f + b, -79f), new PointF(10f + b, NeckY) });
        Poly(g, c,           new PointF[] { new PointF(-9f + b, -67f), new PointF(-8f + b, -77.4f), new PointF(0f + b, -84f), new PointF(8f + b, -78.4f), new PointF(9f + b, -67f) });
        Barrel(g, Tone(c, 1), -8f + b, -84f, 17f, 6f);
        Poly(g, Tone(c, -1), new PointF[] { new PointF(0f + b, -78f), new PointF(9f + b, -77f), new PointF(15f + b, -70f), new PointF(8f + b, -64f), new PointF(0f + b, -65f) });
        Poly(g, Tone(c, 1),  new PointF[] { new PointF(0f + b, -78f), new PointF(9f + b, -77f), new PointF(14f + b, -70.6f), new PointF(1f + b, -72f) });
        R(g, Dark, 3f + b, -75f, 11f, 2.4f);
        for (int i = 0; i < 5; i++) R(g, Dark, 5f + b + i * 2f, -70f, 1.2f, 3.4f);
        for (int s = 0; s < 2; s++) {                      // side plume
          // s = 0 is the left plume and sg = -1 mirrors it; for s = 0 the quill runs from (-6 + b,
          // -80) to (-12 + b, -89), and its tip hooks back toward (-9.2 + b, -94).
          float fx = s == 0 ? -6f + b : 5f + b, sg = s == 0 ? -1 : 1;
          Seg(g, Tone(c, -2), fx, -80f, fx + sg * 6f, -89f, 4f);
          Seg(g, Tone(c, 0),  fx, -80.5f, fx + sg * 6f, -89.5f, 3f);
          Seg(g, Tone(c, 2),  fx, -81.4f, fx + sg * 5f, -88.8f, 1.2f);
          Seg(g, Tone(c, -1), fx + sg * 6f, -89f, fx + sg * 3.2f, -94f, 2.4f);
        }
        visorGlow = 1f; break;
      case 4: // 4 heavy silvered: broad steel + engraving + rows of holes + centre ridge
        PolyPlate(g, c, new PointF[] { new PointF(-10f + b, -80f), new PointF(9f + b, -83f), new PointF(12f + b, -73f), new PointF(9f + b, NeckY), new PointF(-9f + b, NeckY), new PointF(-11f + b, -72f) });
        R(g, Tone(c, 3), -9f + b, -80.6f, 17f, .5f);
        Engrave(g, c, -4f + b, -76f, 15f, 3f);
        R(g, Dark, -4f + b, -76f, 15f, 3f);                // visor
        // A faint tint over the visor uses Rim, or Ember when Rim's alpha is 0, which is the same
        // choice the slit glow makes.
        R(g, Af(.1, k.Rim.A == 0 ? k.Ember : k.Rim), -4f + b, -76.6f, 15f, 4f);
        for (int i = 0; i < 5; i++) R(g, Dark, 2f + b + i * 2.2f, -71f, 1.6f, 4f);
        R(g, Tone(c, 2), -.8f + b, -84f, 3f, 19f);
        R(g, Tone(c, 3), -.8f + b, -84f, .5f, 19f);
        RivetRow(g, c, -9f + b, -74f, 8f, 3, true);
        visorGlow = 1f; break;
      case 5: // 5 black hematite: barbute + plumes in pairs
        Poly(g, Tone(c, -3), new PointF[] { new PointF(-10f + b, NeckY), new PointF(-10f + b, -79f), new PointF(0f + b, -86f), new PointF(10f + b, -79f), new PointF(10f + b, NeckY) });
        Poly(g, c,           new PointF[] { new PointF(-9f + b, -67f), new PointF(-9f + b, -78.4f), new PointF(0f + b, -85f), new PointF(9f + b, -78.4f), new PointF(9f + b, -67f) });
        Barrel(g, Tone(c, 1), -9f + b, -85f, 19f, 7f);
        R(g, Tone(c, 3), -8f + b, -85f, 16f, .5f);
        R(g, Dark, 1.5f + b, -79f, 4.6f, 14f);
        R(g, Dark, -4f + b, -75f, 13f, 3.4f);
        R(g, Tone(c, -4), -4f + b, -75.6f, 13f, .5f);
        for (int s = 0; s < 2; s++) {                      // plumes in pairs of feathers
          float sg = s == 0 ? -1 : 1, ox = s == 0 ? -9f + b : 9f + b;
          // Four feathers per side alternate light and dark; each one reaches 2.4 farther out and
          // 1.2 higher, so at i = 3 the tip lies at ox + sg*16.2, y = -83.6.
          for (int i = 0; i < 4; i++) { float u = i / 3f; Tri(g, Tone(c, i % 2 == 0 ? 1 : -1), ox, -78f + i * 1.6f, ox, -75f + i * 1.6f, ox + sg * (9f + i * 2.4f), -80f - i * 1.2f); }
          // The trim bar extends outward from ox: from ox-11 to ox on the left, and from ox to
          // ox+11 on the right.
          Trim(g, trim, s == 0 ? ox - 11f : ox, -79f, 11f, 1.2f);
        }
        visorGlow = 1f; break;
      case 6: // 6 gold: diadem flowering with embers
        Poly(g, Tone(c, -3), new PointF[] { new PointF(-10f + b, NeckY), new PointF(-10f + b, -78f), new PointF(0f + b, -83f), new PointF(10f + b, -78f), new PointF(10f + b, NeckY) });
        Poly(g, c,           new PointF[] { new PointF(-9f + b, -67f), new PointF(-9f + b, -77.4f), new PointF(0f + b, -82f), new PointF(9f + b, -77.4f), new PointF(9f + b, -67f) });
        R(g, Dark, -3f + b, -74f, 13f, 4.4f);              // narrow visor
        R(g, Color.FromArgb(90, k.Ember), -4f + b, -75f, 15f, 6f);
        R(g, k.Ember, 1f + b, -73f, 3.4f, 2.2f);           // the two ember eyes
        R(g, k.Ember, 6.5f + b, -73f, 2.6f, 2.2f);
        R(g, Color.FromArgb(235, 255, 250, 226), 1.6f + b, -72.6f, 1.2f, 1.2f);
        Trim(g, trim, -11f + b, -80f, 22f, 3f);
        for (int i = 0; i < 5; i++) {                      // fleurons in a crown
          // Five fleurons 4.6 apart, starting at x = -10 + b; odd ones rise 3 units higher (tips
          // at -92 instead of -89).
          float fx = -10f + b + i * 4.6f;
          Tri(g, Tone(trim, -1), fx, -80f, fx + 3.4f, -80f, fx + 1.7f, -89f - (i % 2) * 3f);
          Tri(g, Tone(trim, 2), fx + .5f, -80f, fx + 2f, -80f, fx + 1.5f, -87f - (i % 2) * 3f);
        }
        Gem(g, k.Ember, b, -79f, 2.6f);
        visorGlow = 1f; break;
      default: // 7 demonic horn: charred, horn blade, fire in the sockets
        Poly(g, Tone(c, -4), new PointF[] { new PointF(-11f + b, NeckY), new PointF(-10f + b, -80f), new PointF(0f + b, -87f), new PointF(11f + b, -79f), new PointF(12f + b, NeckY) });
        Poly(g, c,           new PointF[] { new PointF(-10f + b, -67f), new PointF(-9f + b, -79.4f), new PointF(0f + b, -86f), new PointF(10f + b, -78.4f), new PointF(11f + b, -67f) });
        Barrel(g, Tone(c, 1), -10f + b, -86f, 21f, 7f);
        Poly(g, Tone(c, -1), new PointF[] { new PointF(-9f + b, -76f), new PointF(11f + b, -75f), new PointF(11f + b, NeckY), new PointF(-9f + b, -67f) });
        R(g, Dark, -5f + b, -75f, 17f, 4f);                // notched black visor
        R(g, Color.FromArgb(110, k.Ember), -6f + b, -76f, 19f, 6f);
        R(g, k.Ember, -2f + b, -74.4f, 5.4f, 2.2f);
        R(g, k.Ember, 6f + b, -74.4f, 4.4f, 2.2f);
        for (int i = 0; i < 6; i++) R(g, Dark, 0f + b + i * 2f, -70f, 1.2f, 3.4f);
        Trim(g, trim, -10f + b, -82f, 22f, 2.4f);
        for (int i = 0; i < 7; i++) {                      // horn blade
          // u runs from 0 to 1 over the seven segments, so the width w narrows from 4.4 to 1.0.
          // Each segment sits 3.4 higher, and the colour blends from Ember toward a pale tone; the
          // last segment's tip is at y = -113.4.
          float u = i / 6f, w = 4.4f - u * 3.4f;
          Tri(g, Blend(k.Ember, Color.FromArgb(255,244,210), u), -1.6f + b + u * 2f, -88f - i * 3.4f, -1.6f + b + u * 2f + w, -88f - i * 3.4f, -1.6f + b + u * 2.6f + w * .4f, -93f - i * 3.4f);
        }
        visorGlow = 1f; break;
    }
    // Drawn after the shell so it sits on top. Tiers 2 to 5 pass this test, and so does any value
    // above 7, which the first switch draws with the default design.
    if (t >= 2 && t != 6 && t != 7) {                      // mane crest (tiers 2 to 5)
      float cy = -84.5f;
      R(g, Tone(trim, -2), -3.4f + b, cy - .6f, 6.4f, 2.8f);
      R(g, Tone(trim, 3), -3.4f + b, cy - .6f, 6.4f, .5f);
      for (int i = 0; i < 11; i++) {
        float ix = i / 10f, arc = (float)Math.Sin((.1f + ix * .86f) * Math.PI), len = 4.5f + arc * 9.5f, baseX = -1.2f + b - ix * 6.6f, baseY = cy - .4f, tipX = baseX - 2.2f - ix * 4.2f, tipY = baseY - len;
        // Strand shades repeat every three strands (+1, -1, -3 from the cape colour). Each strand
        // runs from a 2.2-wide base on the crest bar up to tipY, which lies len units above;
        // because arc is a sine, strand lengths rise and fall along the row.
        Poly(g, Tone(k.Cape, (i % 3) == 0 ? 1 : ((i % 3) == 1 ? -1 : -3)), new PointF[] { new PointF(baseX - 1.1f, baseY), new PointF(baseX + 1.1f, baseY), new PointF(tipX + .5f, tipY), new PointF(tipX - .6f, tipY + 1.2f) });
        if ((i % 3) == 0) Seg(g, Tone(k.Cape, 4), baseX - .4f, baseY - 1f, tipX + .2f, tipY + 1.4f, .5f);
      }
      // Four front tufts, where u goes from 0 to 1, each leaning 3.4 farther back and rising 3.4
      // higher than the one before.
      for (int i = 0; i < 4; i++) { float u = i / 3f, fx = -.6f + b - u * 3.4f; Poly(g, Tone(k.Cape, 2), new PointF[] { new PointF(fx - .8f, cy - .4f), new PointF(fx + .8f, cy - .4f), new PointF(fx - 2f - u * 2.6f, cy - 8f - u * 3.4f), new PointF(fx - 2.8f - u * 2.6f, cy - 6.6f - u * 3.4f) }); }
    }
    // the visor slit for each tier
    RectangleF vs;
    // Each rectangle repeats the dark slit painted in the matching case of the first switch, so a
    // change to one must be made in both. Tier 0 and any out-of-range value get Empty, and the
    // glow is then skipped.
    switch (t) { case 1: vs = new RectangleF(0f + b, -70f, 10f, 5f); break;
      case 2: vs = new RectangleF(-5f + b, -76f, 15f, 2.6f); break;
      case 3: vs = new RectangleF(3f + b, -75f, 11f, 2.4f); break;
      case 4: vs = new RectangleF(-4f + b, -76f, 15f, 3f); break;
      case 5: vs = new RectangleF(-4f + b, -75f, 13f, 3.4f); break;
      case 6: vs = new RectangleF(-3f + b, -74f, 13f, 4.4f); break;
      case 7: vs = new RectangleF(-5f + b, -75f, 17f, 4f); break;
      default: vs = RectangleF.Empty; break; }
    // Both conditions are needed: visorGlow marks tiers 1 to 7, and the width test rules out the Empty
    // rectangle.
    if (visorGlow > 0 && vs.Width > 0) {                  // the fire showing through the slit
      // A Rim with alpha 0 counts as unset, so the ember colour is used instead.
      Color glow = k.Rim.A != 0 ? k.Rim : k.Ember;        // the wearer's fire
      // Intersecting the clip keeps the glow inside the slit; saving first lets Restore drop the
      // clip before the outline is drawn.
      var sv = g.Save(); g.SetClip(vs, CombineMode.Intersect);
      R(g, Af(.30, glow), vs.X, vs.Y, vs.Width, vs.Height);                  // the fire showing through
      // Two eyes sit at 30% and 66% across the slit, centred vertically; for tier 5's slit (X = -4
      // + b, width 13, Y = -75, height 3.4) that is x = -0.1 + b and 4.58 + b, at y = -73.3.
      for (int e = 0; e < 2; e++) { float cx = vs.X + vs.Width * (e == 0 ? .30f : .66f), cy = vs.Y + vs.Height * .5f;
        // Three layers of shrinking size on each eye: a 4.8 by 3.6 halo, a 2.2 by 1.8 core, and a
        // 1 by 1 spot blended 60% toward white.
        Ell(g, Af(.5, glow), cx - 2.4f, cy - 1.8f, 4.8f, 3.6f);
        Ell(g, Af(.95, glow), cx - 1.1f, cy - .9f, 2.2f, 1.8f);
        R(g, Af(.95, Blend(glow, Color.White, .6)), cx - .4f, cy - .5f, 1f, 1f); }
      g.Restore(sv);
    }
    // helm outline: a light highlight on the left, shadow + cool rim on the right
    PointF[] hd = { new PointF(-7.9f + b, -65f), new PointF(-8.1f + b, -76.6f), new PointF(-4f + b, -82.2f), new PointF(1.4f + b, -83.4f), new PointF(6.6f + b, -80f), new PointF(8.1f + b, -73.6f), new PointF(7.9f + b, -65f) };
    // The outline uses fixed points for every tier. The left half, from hd[0] to hd[3], gets a
    // light stroke, and the right half starts at the shared crown point hd[3], so the two strokes
    // meet. The using blocks dispose each path and pen.
    using (var p = new GraphicsPath()) { p.AddLines(new PointF[] { hd[0], hd[1], hd[2], hd[3] }); using (var sh = new Pen(Af(.4,Tone(c, 5)), .8f)) g.DrawPath(sh, p); }
    using (var p = new GraphicsPath()) { p.AddLines(new PointF[] { hd[3], hd[4], hd[5], hd[6] });
      // The right half is stroked twice: first a wider dark stroke, then a thin cool stroke on top
      // of it.
      using (var sh = new Pen(Af(.42,Shade(c,.3)), 1.1f)) g.DrawPath(sh, p);      // backlit: darker
      using (var sh = new Pen(Af(.34,RimCool), 0.55f)) g.DrawPath(sh, p); }       // cool rim
    // Undoes the neck scaling from the first Save; it must stay the last step so the caller's
    // transform comes back intact.
    g.Restore(gs);
  }
}
}
