#!/usr/bin/env python3
"""Writes the product catalogue that the Products window (DorlaniaProduct) reads.

Usage: python3 tools/make_amprod.py [output.sqlite]
Default: src/amprod.sqlite next to this folder (amprodConnectionString in App.config).

ProductData holds each product's group (the items of the window's productGroup combo) and its
default conditions; nomenclature holds the coil with the same ID. The window unboxes the coil
columns with (int) casts, so they are declared INT, which System.Data.SQLite reads as Int32
(INTEGER would be Int64); intletsize is read as (double), so it is REAL. finpitch is in 0.1 mm,
intletsize in inches, freezsen 0 or 1.
"""
import os
import sqlite3
import sys

# name, coilgroup, flow m³/h, air in °C, air in RH %, air out °C, fluid in °C, fluid out °C
PRODUCTS = [
    ("Heater 2000", "Heaters", 2000, -15, 80, 20, 80, 60),
    ("Heater 3000", "Heaters", 3000, -15, 80, 20, 80, 60),
    ("Heater 4500", "Heaters", 4500, -15, 80, 22, 80, 60),
    ("Cooler 2000", "Coolers", 2000, 28, 50, 16, 7, 12),
    ("Cooler 3000", "Coolers", 3000, 28, 50, 16, 7, 12),
    ("Cooler 5000", "Coolers", 5000, 28, 50, 16, 7, 12),
]

# height, length, finpitch, circuits, rows, intletsize, geom, coiltype, flange, freezsen, depth, inspside
NOMENCLATURE = [
    (500, 800, 20, 4, 2, 0.75, 0, 0, 40, 0, 0, 0),
    (600, 1000, 20, 5, 2, 1.0, 0, 0, 40, 0, 0, 0),
    (720, 1200, 24, 8, 2, 1.25, 0, 0, 40, 1, 0, 0),
    (500, 800, 20, 8, 4, 1.0, 0, 0, 40, 0, 0, 0),
    (600, 1000, 20, 10, 4, 1.25, 0, 0, 40, 0, 0, 0),
    (800, 1200, 24, 13, 4, 1.5, 1, 0, 40, 0, 0, 0),
]


def main():
    out = sys.argv[1] if len(sys.argv) > 1 else os.path.join(
        os.path.dirname(os.path.abspath(__file__)), "..", "src", "amprod.sqlite")
    if os.path.exists(out):
        os.remove(out)
    con = sqlite3.connect(out)
    con.execute("CREATE TABLE ProductData (ID INT PRIMARY KEY, name TEXT, coilgroup TEXT, flow REAL, "
                "airintemp REAL, airinrh REAL, airouttemp REAL, waterintemp REAL, waterouttemp REAL)")
    con.execute("CREATE TABLE nomenclature (ID INT PRIMARY KEY, height INT, length INT, finpitch INT, "
                "circuits INT, rows INT, intletsize REAL, geom INT, coiltype INT, flange INT, freezsen INT, "
                "depth INT, inspside INT)")
    for i, (product, coil) in enumerate(zip(PRODUCTS, NOMENCLATURE), start=1):
        con.execute("INSERT INTO ProductData VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)", (i,) + product)
        con.execute("INSERT INTO nomenclature VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", (i,) + coil)
    con.commit()
    con.close()


if __name__ == "__main__":
    main()
