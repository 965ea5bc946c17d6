#!/usr/bin/env python3
"""Writes the blank placeholder sketches of ZendeNia into src/schemos/.

The drawings are not in the repository. The windows load each sketch by its sketch code
("ZendeNia;component/schemos/<code>.xaml", GetResourceStream + XamlReader.Load), cast the root to
Viewbox, fill the named TextBlocks through FindName, and for the printed report cast FindName("Clip")
to Canvas and recolour its Path children. So every placeholder is a Viewbox holding a fixed-size
Canvas with a Canvas named Clip (one frame Path) and the named TextBlocks; logo.xaml has a Canvas root.

The codes are every code that the windows' sketchCode() methods and CalcCoil's SketchCode can give:
  h2o-{model}-{fs|xx}-{cabinet}-{1cir|xcir}-{1h|2h}-{is1|is2|is5}   WaterCoil, ChangeOver, RunAround,
        DorlaniaProduct; DorlaniaWaterCoil, DorlaniaTubeBankCoil
  dx-{model}-{cabinet}-{steps}-{is1|is2|}                            ReversibleWindow; DorlaniaEvaporatorCoil
  cd-{m1..m5}-{steps}-{is1|is2|}                                     DorlaniaCondenserCoil
  ppu, ppu2way, ppu3way                                              ppuwindow.cs
  LCHX, LCHX3, LCHXF                                                 PPU_LCHX
where {model}-..-{cabinet} follows the coil type: m1 with cxx, cwt or cde; m2..m5 with cxx. The
inspection side IS5 adds nothing after the last dash in the dx and cd codes.

Usage: python3 tools/make_schemos.py [output folder]   (default: src/schemos next to this folder)
The output is the same on every run.
"""
import os
import sys

COIL_TYPES = [("m1", "cxx"), ("m1", "cwt"), ("m1", "cde"),
              ("m2", "cxx"), ("m3", "cxx"), ("m4", "cxx"), ("m5", "cxx")]
MODELS = ["m1", "m2", "m3", "m4", "m5"]
STEPS = ["1step-rc", "2steps-il", "2steps-fc", "3steps-il", "4steps-mc", "6steps-mc"]


def sketch_codes():
    codes = []
    for model, cabinet in COIL_TYPES:
        for fs in ["fs", "xx"]:
            for cir in ["1cir", "xcir"]:
                for headers in ["1h", "2h"]:
                    for side in ["is1", "is2", "is5"]:
                        codes.append("-".join(["h2o", model, fs, cabinet, cir, headers, side]))
    for model, cabinet in COIL_TYPES:
        for steps in STEPS:
            for side in ["is1", "is2", ""]:
                codes.append("-".join(["dx", model, cabinet, steps, side]))
    for model in MODELS:
        for steps in STEPS:
            for side in ["is1", "is2", ""]:
                codes.append("-".join(["cd", model, steps, side]))
    codes += ["ppu", "ppu2way", "ppu3way", "LCHX", "LCHX3", "LCHXF"]
    return codes


# The TextBlocks the coil windows fill, and the legend lines PPU_LCHX fills.
COIL_NAMES = ["d%d" % i for i in range(1, 24)] + ["d2_2", "d14_14", "DE", "id"]
LEGEND_NAMES = ["d%d" % i for i in range(0, 11)]

HEAD = ('<Viewbox xmlns="http://schemas.microsoft.com/winfx/2006/xaml/presentation"\n'
        '         xmlns:x="http://schemas.microsoft.com/winfx/2006/xaml">\n')
FRAME = ('        <Canvas x:Name="Clip" Width="400" Height="300">\n'
         '            <Path Stroke="Gray" StrokeThickness="1" Data="M 10,10 H 390 V 290 H 10 Z"/>\n'
         '        </Canvas>\n')


def placeholder(subject, places):
    """A Viewbox with the Clip frame and a TextBlock for each (name, left, top) of places."""
    lines = [HEAD,
             '    <!-- Blank placeholder for %s, made by tools/make_schemos.py. -->\n' % subject,
             '    <Canvas Width="400" Height="300">\n',
             FRAME]
    for name, left, top in places:
        lines.append('        <TextBlock x:Name="%s" Canvas.Left="%d" Canvas.Top="%d" FontSize="12"/>\n'
                     % (name, left, top))
    lines.append('    </Canvas>\n</Viewbox>\n')
    return "".join(lines)


def sketch(code):
    if code.startswith("ppu") or code.startswith("LCHX"):
        places = [(name, 20, 20 + 24 * i) for i, name in enumerate(LEGEND_NAMES)]
    else:
        places = [(name, 20 + 95 * (i % 4), 20 + 38 * (i // 4)) for i, name in enumerate(COIL_NAMES)]
    return placeholder('sketch "%s"' % code, places)


LOGO = ('<Canvas xmlns="http://schemas.microsoft.com/winfx/2006/xaml/presentation"\n'
        '        Width="150" Height="40">\n'
        '    <!-- Placeholder logo, made by tools/make_schemos.py. -->\n'
        '    <TextBlock Canvas.Left="0" Canvas.Top="5" FontSize="24" Foreground="#FF20419A" Text="ZendeNia"/>\n'
        '</Canvas>\n')

INSPECTION_SIDES = placeholder("the inspection sides picture", [])


def write(folder, name, text):
    with open(os.path.join(folder, name), "w", encoding="utf-8", newline="\n") as f:
        f.write(text)


def main():
    here = os.path.dirname(os.path.abspath(__file__))
    folder = sys.argv[1] if len(sys.argv) > 1 else os.path.join(here, "..", "src", "schemos")
    os.makedirs(folder, exist_ok=True)
    codes = sketch_codes()
    assert len(codes) == len(set(codes))
    for code in codes:
        write(folder, code + ".xaml", sketch(code))
    write(folder, "logo.xaml", LOGO)
    write(folder, "inspectionsides.xaml", INSPECTION_SIDES)
    print("%d sketches + logo.xaml + inspectionsides.xaml in %s" % (len(codes), os.path.normpath(folder)))


if __name__ == "__main__":
    main()
