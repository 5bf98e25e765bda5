// Defines the <lord-icon> element (npm lord-icon-element) with the lottie-web player, which
// lib/lottie-web/lottie.min.js puts on window.lottie. Load as a module after that script.
import { defineElement } from '../lib/lord-icon-element/index.js';

defineElement(window.lottie.loadAnimation);
