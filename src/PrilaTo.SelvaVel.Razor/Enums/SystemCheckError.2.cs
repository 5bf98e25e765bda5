namespace PrilaTo.SelvaVel.Razor.Enums;
