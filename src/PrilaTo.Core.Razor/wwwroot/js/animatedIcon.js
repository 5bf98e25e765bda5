// Global functions that Animations/AnimatedIcon.cs calls on its <lord-icon> element.
window.initialize = (icon, dotNetRef) => {
    if (!icon) return;
    if (icon.isReady) {
        dotNetRef.invokeMethodAsync('OnIconReady');
    } else {
        icon.addEventListener('ready', () => dotNetRef.invokeMethodAsync('OnIconReady'), { once: true });
    }
};
window.addCompleteEventListener = (icon, dotNetRef) =>
    icon.player.addEventListener('complete', () => dotNetRef.invokeMethodAsync('OnIconComplete'));

window.play = icon => icon.player.play();
window.playFromBeginning = icon => icon.player.playFromBeginning();
window.pause = icon => icon.player.pause();
window.stop = icon => icon.player.stop();
window.goToFrame = (icon, frame) => icon.player.goToFrame(frame);
window.goToFirstFrame = icon => icon.player.goToFirstFrame();
window.goToLastFrame = icon => icon.player.goToLastFrame();
window.setSpeed = (icon, speed) => { icon.player.speed = speed; };
window.getSpeed = icon => icon.player.speed;
window.setDirection = (icon, direction) => { icon.player.direction = direction; };
window.getDirection = icon => icon.player.direction;
window.setFrame = (icon, frame) => { icon.player.frame = frame; };
window.getFrame = icon => icon.player.frame;
window.setLoop = (icon, loop) => { icon.player.loop = loop; };
window.getLoop = icon => icon.player.loop;
window.setStroke = (icon, stroke) => { icon.stroke = stroke; };
window.setColors = (icon, colors) => { icon.colors = colors; };
window.setState = (icon, state) => { icon.state = state; };
window.setTarget = (icon, target) => { icon.target = target; };
window.isReady = icon => icon.isReady;
window.isPlaying = icon => icon.player.isPlaying;
window.getStates = icon => icon.player.states;
window.getFrames = icon => icon.player.frames;
window.getDuration = icon => icon.player.duration;
