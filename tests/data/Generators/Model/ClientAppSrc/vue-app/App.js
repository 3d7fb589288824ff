export default { name: 'App' };
